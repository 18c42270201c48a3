/*
 * Links a product to one item attribute and one of that attribute's options, each by an optional
 * id with a matching virtual navigation property.
 */
using DBModel.Attributes;

namespace DBModel
{
    public class ProductAttributeOptionTB : SystemId
    {
        public ProductAttributeOptionTB()
        {
        }
        public Guid? ProductId { get; set; }

        public virtual ProductTB Product { get; set; }  
        public Guid? ItemAttributeId { get; set; }

        public virtual ItemAttributeTB ItemAttribute { get; set; }  
        public Guid? ItemAttributeOptionId { get; set; }

        public virtual ItemAttributeOptionTB ItemAttributeOption { get; set; } 
    } 
}
