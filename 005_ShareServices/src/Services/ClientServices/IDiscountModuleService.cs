/*
 * Declares search, save and delete for DiscountModuleDTO records, which can be fetched either by
 * id or by a string code.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IDiscountModuleService 
{
     Task<GenericModel<DiscountModuleDTO>> SearchAsync(GenericModel<DiscountModuleDTO> DiscountModule);
     Task<DiscountModuleDTO?> GetAsync(Guid id);
     Task<DiscountModuleDTO?> GetByCodeAsync(string code);
     Task<DiscountModuleDTO?> SaveAsync(DiscountModuleDTO model);
     Task<DiscountModuleDTO?> DeleteAsync(Guid id);
}
