/*
 * Declares search, lookup, save and delete for ModifiersGroupDTO records; the single results are
 * nullable.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IModifiersGroupService
{
    Task<GenericModel<ModifiersGroupDTO>> SearchAsync(GenericModel<ModifiersGroupDTO> ModifiersGroup);
    Task<ModifiersGroupDTO?> GetAsync(Guid id);
    Task<ModifiersGroupDTO?> SaveAsync(ModifiersGroupDTO model);
    Task<ModifiersGroupDTO?> DeleteAsync(Guid id);
}
