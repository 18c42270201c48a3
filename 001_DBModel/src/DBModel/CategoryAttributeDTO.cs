/*
 * Links a category to an item attribute, with its display position.
 */
namespace DBModel
{
    public class CategoryAttributeDTO : SystemId
    {
        public CategoryAttributeDTO()
        {
        }
        public virtual ItemAttributeDTO ItemAttribute { get; set; }
        public int ShowOrder { get; set; }
    }
}
