/*
 * Declares search, lookup by id or by a UPC string, save and delete for ButtonFunctionDTO records;
 * the single-record calls return a nullable DTO.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IButtonFunctionService 
{
     Task<GenericModel<ButtonFunctionDTO>> SearchAsync(GenericModel<ButtonFunctionDTO> ButtonFunction);
     Task<ButtonFunctionDTO?> GetAsync(Guid id);
     Task<ButtonFunctionDTO?> GetByUpcAsync(string upc);
     Task<ButtonFunctionDTO?> SaveAsync(ButtonFunctionDTO model);
     Task<ButtonFunctionDTO?> DeleteAsync(Guid id);
}
