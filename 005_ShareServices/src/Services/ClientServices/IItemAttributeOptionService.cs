/*
 * Declares search, lookup, save and delete for ItemAttributeOptionDTO records, and lists them
 * either all together or for a single parent id.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IItemAttributeOptionService 
{
     Task<GenericModel<ItemAttributeOptionDTO>> SearchAsync(GenericModel<ItemAttributeOptionDTO> ItemAttributeOption);
     Task<ItemAttributeOptionDTO?> GetAsync(Guid id);
     Task<ItemAttributeOptionDTO?> SaveAsync(ItemAttributeOptionDTO model);
     Task<ItemAttributeOptionDTO?> DeleteAsync(Guid id);
     Task<List<ItemAttributeOptionDTO>> GetAllAsync();
     Task<List<ItemAttributeOptionDTO>> GetAllByParentAsync(Guid id);
}
