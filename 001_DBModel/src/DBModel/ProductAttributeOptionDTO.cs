/*
 * Links a product to one chosen option of an item attribute, all by optional ids.
 */
namespace DBModel
{
    public class ProductAttributeOptionDTO : SystemId
    {
        public ProductAttributeOptionDTO()
        {
        }
        public Guid? ProductId { get; set; }
        public Guid? ItemAttributeId { get; set; }
        public Guid? ItemAttributeOptionId { get; set; }
    }
}
