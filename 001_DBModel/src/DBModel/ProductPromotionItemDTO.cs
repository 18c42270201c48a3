/*
 * Links a promotion to one product it covers, by ids and the product object.
 */
namespace DBModel
{
    public class ProductPromotionItemDTO : SystemId
    {
        public ProductPromotionItemDTO()
        {
        }
        public Guid ProductPromotionId { get; set; }
        public Guid ProductId { get; set; }
        public virtual ProductDTO Product { get; set; }
    }
}
