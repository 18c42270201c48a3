/*
 * Joins a product to a modifiers group by required ids, with ShowOrder giving the group's position
 * among that product's groups.
 */
using DBModel.Attributes;

namespace DBModel
{
    public class ProductModifiersGroupTB : SystemId
    {
        public ProductModifiersGroupTB()
        {
        }
        public Guid ProductId { get; set; }

        public virtual ProductTB Product { get; set; }  
        public Guid ModifiersGroupId { get; set; }

        public virtual ModifiersGroupTB ModifiersGroup { get; set; }  
        public int ShowOrder { get; set; }
	} 
}
