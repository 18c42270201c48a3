/*
 * Declares the client-side license contract: records on LicenseClientTB, an expiry notice, the
 * module list, a status check and license URL, and LicenseTB calls for authorization, fetching,
 * deleting, cancelling and trial lookup, plus payment log search.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface ILicenseClientService 
{
     Task<GenericModel<LicenseClientTB>> SearchAsync(GenericModel<LicenseClientTB> LicenseClient);
     Task<LicenseClientTB?> GetAsync(Guid id);
     Task<List<LicenseClientTB>> GetAllAsync();
     Task<LicenseClientTB?> SaveAsync(LicenseClientTB model);
     Task<LicenseClientTB?> DeleteAsync(Guid id);
     Task<LicenseClientTB?> GetFirstAsync();
     Task<LicenseExpiryNoticeDTO> GetExpiryNoticeAsync();
    Task<List<LicenseModuleTB>?> LicenseModuleGetAllAsync();
     Task CheckLicenseStatus();
    Task<string?> GetLicenseUrlAsync();
    /// <summary>
    /// Starting and completing authorization both take a LicenseTB and return one wrapped in an
    /// ApiResponseDTO.
    /// </summary>
    Task<ApiResponseDTO<LicenseTB>> InitiateLicenseAuthAsync(LicenseTB model);
    Task<ApiResponseDTO<LicenseTB>> LicenseAuthAsync(LicenseTB model);
    Task<LicenseTB?> GetLicenseAsync(Guid id);
    Task<ApiResponseDTO<LicenseTB>> DeleteLicenseAsync(Guid id);
    Task<LicenseTB?> CancelLicenseAsync(LicenseTB model);
    Task<GenericModel<LicensePaymentLogTB>> PaymentLogsSearchAsync(GenericModel<LicensePaymentLogTB> model);
    Task<LicenseTB?> GetLicenseTrialAsync(Guid businessId);
}
