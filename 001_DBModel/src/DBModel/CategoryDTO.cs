/*
 * Transfer shape of a category: its name and its attribute links.
 */
namespace DBModel
{
    public class CategoryDTO : SystemId
    {
        public CategoryDTO()
        {
        }
        public String Name { get; set; }
        public virtual List<CategoryAttributeDTO> Attributes { get; set; }
    }
}
