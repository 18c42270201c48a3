/*
 * A named virtual printer with a description; products refer to it through their VirtualPrinterId.
 */
using DBModel.Attributes;

namespace DBModel
{
    public class VirtualPrinterTB : SystemId
    {
        public VirtualPrinterTB()
        {
        }
        public String Name { get; set; }
        public String Description { get; set; } 
    } 
}
