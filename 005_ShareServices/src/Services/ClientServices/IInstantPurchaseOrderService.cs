/*
 * Declares search, lookup by id, full listing, save and delete for InstantPurchaseOrderDTO
 * records; the single-record results are nullable.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IInstantPurchaseOrderService
{
     Task<GenericModel<InstantPurchaseOrderDTO>> SearchAsync(GenericModel<InstantPurchaseOrderDTO> InstantPurchaseOrder);
     Task<InstantPurchaseOrderDTO?> GetAsync(Guid id);
     Task<List<InstantPurchaseOrderDTO>> GetAllAsync();
     Task<InstantPurchaseOrderDTO?> SaveAsync(InstantPurchaseOrderDTO model);
     Task<InstantPurchaseOrderDTO?> DeleteAsync(Guid id);
}
