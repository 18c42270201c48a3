/*
 * Declares search, lookup, save, delete and full listing for ItemAttributeDTO records; the
 * single-record calls return a nullable DTO.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IItemAttributeService 
{
     Task<GenericModel<ItemAttributeDTO>> SearchAsync(GenericModel<ItemAttributeDTO> ItemAttribute);
     Task<ItemAttributeDTO?> GetAsync(Guid id);
     Task<ItemAttributeDTO?> SaveAsync(ItemAttributeDTO model);
     Task<ItemAttributeDTO?> DeleteAsync(Guid id);
    Task<List<ItemAttributeDTO>> GetAllAsync();
}
