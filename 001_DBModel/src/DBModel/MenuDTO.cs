/*
 * Transfer shape of a menu: a name and its sub products.
 */
namespace DBModel
{
    public class MenuDTO : SystemId
    {
        public MenuDTO()
        {
        }
        public String Name { get; set; }
        public virtual List<SubProductDTO> SubProducts { get; set; }
    }
}
