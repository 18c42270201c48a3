/*
 * Stored menu: a name and its list of sub products.
 */
namespace DBModel
{
    public class MenuTB : SystemId
    {
        public MenuTB()
        {
        }
        public String Name { get; set; }
        public virtual List<SubProductTB> SubProducts { get; set; }
    }
}
