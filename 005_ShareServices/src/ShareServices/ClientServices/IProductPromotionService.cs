/*
 * Declares the asynchronous contract for product promotions and their logs. It covers GenericModel
 * searches, lookup by id, save, delete and a log write, plus lookups by a trigger string or by an
 * active-promotion request.
 */
using DBModel.Models;
using DBModel;

namespace ShareServices.ClientServices;

public interface IProductPromotionService
{
    Task<GenericModel<ProductPromotionDTO>> SearchAsync(GenericModel<ProductPromotionDTO> model);
    Task<ProductPromotionDTO> GetAsync(Guid id);
    /// <summary>
    /// The result is nullable, and customerId defaults to null, so callers may leave it out.
    /// </summary>
    Task<ProductPromotionDTO?> GetActiveForTriggerAsync(string trigger, Guid? customerId = null);
    /// <summary>
    /// Both active-promotion queries take and return GenericModel&lt;ProductPromotionDTO&gt;, the
    /// same shape as SearchAsync.
    /// </summary>
    Task<GenericModel<ProductPromotionDTO>> GetActivePromotionsAsync(GenericModel<ProductPromotionDTO> model);
    Task<GenericModel<ProductPromotionDTO>> GetActiveQtyPromotionsAsync(GenericModel<ProductPromotionDTO> model);
    Task<ProductPromotionDTO> SaveAsync(ProductPromotionDTO model);
    Task<ProductPromotionDTO> DeleteAsync(Guid id);
    Task<ProductPromotionLogDTO> LogAsync(ProductPromotionLogDTO log);
    Task<GenericModel<ProductPromotionLogDTO>> SearchLogsAsync(GenericModel<ProductPromotionLogDTO> model);
}
