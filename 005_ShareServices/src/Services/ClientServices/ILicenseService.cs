/*
 * Declares operations over the LicenseTB entity, a license authorization call wrapped in
 * ApiResponseDTO, and a LicensesDashboardModel that holds dashboard figures.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface ILicenseService
{
    Task<GenericModel<LicenseTB>> SearchAsync(GenericModel<LicenseTB> License);
    Task<LicenseTB?> GetAsync(Guid id);
    Task<List<LicenseTB>> GetAllAsync();
    Task<LicenseTB?> SaveAsync(LicenseTB model);
    Task<LicenseTB?> DeleteAsync(Guid id);
    Task<ApiResponseDTO<LicenseTB>> LicenseAuthAsync(LicenseTB model);
    Task<LicensesDashboardModel> GetLicenseDashboard();
  
}
