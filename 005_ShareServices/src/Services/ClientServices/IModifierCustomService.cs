/*
 * Declares search, lookup, save and delete for ModifierCustomDTO records; the single-record calls
 * return a nullable DTO.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IModifierCustomService
{
    Task<GenericModel<ModifierCustomDTO>> SearchAsync(GenericModel<ModifierCustomDTO> ModifierCustom);
    Task<ModifierCustomDTO?> GetAsync(Guid id);
    Task<ModifierCustomDTO?> SaveAsync(ModifierCustomDTO model);
    Task<ModifierCustomDTO?> DeleteAsync(Guid id);
}
