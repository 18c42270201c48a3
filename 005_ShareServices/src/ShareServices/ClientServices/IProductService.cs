/*
 * Declares asynchronous search, get by id or by UPC string, save and delete for products. It also
 * has Front variants, whose search uses ProductLightDTO instead of ProductDTO.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface IProductService
{
	Task<Models.GenericModel<ProductDTO>> SearchAsync(Models.GenericModel<ProductDTO> Product);
	Task<ProductDTO> GetAsync(Guid id);
	Task<ProductDTO> GetByUpcAsync(string upc);
	Task<ProductDTO> SaveAsync(ProductDTO model);
	Task<ProductDTO> DeleteAsync(Guid id);
	Task<Models.GenericModel<ProductLightDTO>> SearchAllFrontAsync(Models.GenericModel<ProductLightDTO> model);
	Task<ProductDTO> GetFrontAsync(Guid id);
}
