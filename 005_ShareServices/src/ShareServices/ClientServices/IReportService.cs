/*
 * Declares three report calls. Each takes a request model and asynchronously returns the matching
 * response model.
 */
using DBModel.Models;

namespace ShareServices.ClientServices;


public interface IReportService
{
    Task<RptDailySalesResponse> RptDailySalesAsync(RptDailySalesRequest model);
    Task<RptEmployeeShiftResponse> RptCloseShiftAsync(RptEmployeeShiftRequest model);
    Task<RptEmployeeShiftResponse> PrintRptOpenShiftAsync(RptEmployeeShiftRequest model);

}
