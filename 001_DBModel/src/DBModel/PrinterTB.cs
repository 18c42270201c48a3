namespace DBModel
{
    public class PrinterTB : SystemId
    {
        public PrinterTB()
        {
        }
        public String Name { get; set; }
        /// <summary>
        /// Printer connection path, parts separated by ':' (Ex: net:192.168.1.20:9100)
        /// </summary>
        public String PrinterPath { get; set; }
        /// <summary>
        /// Paper width in inches
        /// </summary>
        public decimal PaperWidth { get; set; }
        /// <summary>
        /// Paper height in inches
        /// </summary>
        public decimal PaperHeight { get; set; }
        public Guid? VirtualPrinterId { get; set; }
        public virtual VirtualPrinterDTO VirtualPrinter { get; set; }
    }
}
