/*
 * Builds dashboard figures from a GenericModel of DashboardDTO, either as one summary or as a list
 * of DayliOrderSummary rows.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IDashboardService
{
    Task<ApiResponseDTO<DashboardDTO>> DashBoardSummaryAsync(GenericModel<DashboardDTO> model);
    Task<ApiResponseDTO<List<DayliOrderSummary>>> DashBoardDayliSummaryAsync(GenericModel<DashboardDTO> model);
}
