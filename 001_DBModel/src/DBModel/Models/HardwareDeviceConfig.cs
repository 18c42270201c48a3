/*
 * Holds optional hardware settings: serial port name and baud rate, scale protocol, scanner
 * suffix, drawer pin and paper height in inches.
 */
namespace DBModel.Models
{
    public class HardwareDeviceConfig
    {
        public int? BaudRate { get; set; }
        public string SerialPortName { get; set; }
        public string ScaleProtocol { get; set; }
        public string ScannerSuffix { get; set; }
        public int? DrawerPin { get; set; }
        public decimal? PaperHeightInch { get; set; }
    }
}
