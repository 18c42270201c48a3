using DBModel;
using DBModel.DTO;
using DBModel.Models;
using ShareLibrary.Shared.Services;

namespace ShareServices.ClientServices;

public interface IDashboardService
{
    Task<ApiResponseDTO<DashboardDTO>> DashBoardSummaryAsync(GenericModel<DashboardDTO> model);
    Task<ApiResponseDTO<List<DayliOrderSummary>>> DashBoardDayliSummaryAsync(GenericModel<DashboardDTO> model);
}
