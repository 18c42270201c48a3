/*
 * Links a product to a modifiers group by ids, with the group object and its display order.
 */
namespace DBModel
{
    public class ProductModifiersGroupDTO : SystemId
    {
        public ProductModifiersGroupDTO()
        {
        }
        public Guid ProductId { get; set; }
        public Guid ModifiersGroupId { get; set; }
        public virtual ModifiersGroupDTO ModifiersGroup { get; set; }
        public int ShowOrder { get; set; }
    }
}
