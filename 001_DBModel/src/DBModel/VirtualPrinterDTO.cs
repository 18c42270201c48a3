/*
 * Named virtual printer with a description, which a printer row can refer to.
 */
namespace DBModel
{
    public class VirtualPrinterDTO : SystemId
    {
        public VirtualPrinterDTO()
        {
        }
        public String Name { get; set; }
        public String Description { get; set; }
    }
}
