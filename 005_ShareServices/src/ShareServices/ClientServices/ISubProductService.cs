/*
 * Declares asynchronous search, get, save and delete for SubProductTB records, keyed by Guid.
 */
using DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface ISubProductService
{
	Task<GenericModel<SubProductTB>> SearchAsync(GenericModel<SubProductTB> SubProduct);
	Task<SubProductTB> GetAsync(Guid id);
	Task<SubProductTB> SaveAsync(SubProductTB model);
	Task<SubProductTB> DeleteAsync(Guid id);
}
