/*
 * Declares search, save and delete for ModifierDTO records, which can be fetched either by id or
 * by a UPC string.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IModifierService 
{
     Task<GenericModel<ModifierDTO>> SearchAsync(GenericModel<ModifierDTO> Modifier);
     Task<ModifierDTO?> GetAsync(Guid id);
     Task<ModifierDTO?> GetByUpcAsync(string upc);
     Task<ModifierDTO?> SaveAsync(ModifierDTO model);
     Task<ModifierDTO?> DeleteAsync(Guid id);
}
