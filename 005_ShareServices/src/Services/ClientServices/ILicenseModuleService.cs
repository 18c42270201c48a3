/*
 * Declares search, lookup, full listing, save and delete that work directly on the LicenseModuleTB
 * entity.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface ILicenseModuleService 
{
     Task<GenericModel<LicenseModuleTB>> SearchAsync(GenericModel<LicenseModuleTB> LicenseModule);
     Task<LicenseModuleTB?> GetAsync(Guid id);
     Task<List<LicenseModuleTB>> GetAllAsync();
     Task<LicenseModuleTB?> SaveAsync(LicenseModuleTB model);
     Task<LicenseModuleTB?> DeleteAsync(Guid id);
}
