/*
 * Declares the asynchronous contract for purchase orders: a GenericModel search, lookups by id, by
 * order number or for the last record, a full list, save and delete.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface IPurchaseOrderService
{
	Task<Models.GenericModel<PurchaseOrderDTO>> SearchAsync(Models.GenericModel<PurchaseOrderDTO> PurchaseOrder);
	Task<PurchaseOrderDTO> GetAsync(Guid id);
	/// <summary>
	/// stationId defaults to null, so callers may leave it out.
	/// </summary>
	Task<PurchaseOrderDTO> GetLastAsync(Guid? stationId = null);
	Task<List<PurchaseOrderDTO>> GetAllAsync();
	Task<PurchaseOrderDTO> SaveAsync(PurchaseOrderDTO model);
	Task<PurchaseOrderDTO> DeleteAsync(Guid id);
	Task<PurchaseOrderDTO> GetByNumberAsync(string PurchaseOrderNumber);
}
