/*
 * Stored category: a name plus its links to item attributes.
 */
namespace DBModel
{
    public class CategoryTB : SystemId
    {
        public CategoryTB()
        {
        }
        public String Name { get; set; }
        public virtual List<CategoryAttributeTB> Attributes { get; set; }
    }
}
