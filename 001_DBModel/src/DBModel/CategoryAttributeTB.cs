/*
 * Stored link between a category and an item attribute, with its display position.
 */
namespace DBModel
{
    public class CategoryAttributeTB : SystemId
    {
        public CategoryAttributeTB()
        {
        }
        public virtual ItemAttributeTB ItemAttribute { get; set; }
        public int ShowOrder { get; set; }
    }
}
