/*
 * Declares the asynchronous contract for SupplierDTO records: a GenericModel search, get by Guid,
 * a full list, save and delete.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface ISupplierService
{
	Task<Models.GenericModel<SupplierDTO>> SearchAsync(Models.GenericModel<SupplierDTO> Supplier);
	Task<SupplierDTO> GetAsync(Guid id);
	Task<List<SupplierDTO>> GetAllAsync();
	Task<SupplierDTO> SaveAsync(SupplierDTO model);
	Task<SupplierDTO> DeleteAsync(Guid id);
}
