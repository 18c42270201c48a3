/*
 * Declares search, lookup, listing, save and delete on the LicensePaymentLogTB entity, plus an
 * extra listing filtered by a business id.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface ILicensePaymentLogService 
{
     Task<GenericModel<LicensePaymentLogTB>> SearchAsync(GenericModel<LicensePaymentLogTB> LicensePaymentLog);
     Task<LicensePaymentLogTB?> GetAsync(Guid id);
     Task<List<LicensePaymentLogTB>> GetAllAsync();
     Task<LicensePaymentLogTB?> SaveAsync(LicensePaymentLogTB model);
     Task<LicensePaymentLogTB?> DeleteAsync(Guid id);
     Task<List<LicensePaymentLogTB>> GetAllByBusinessAsync(Guid id);
}
