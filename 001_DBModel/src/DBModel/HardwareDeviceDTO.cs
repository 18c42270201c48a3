using DBModel.Enums;
using DBModel.Models;

namespace DBModel
{
    /// <summary>
    /// Device attached to a hardware hub
    /// </summary>
    public class HardwareDeviceDTO : SystemId
    {
        public HardwareDeviceDTO()
        {
        }
        public String Name { get; set; }
        public HardwareDeviceType DeviceType { get; set; }
        /// <summary>
        /// Transport path of the device, as HardwareShared.AndroidPrinterPath writes it (Ex: NET|192.168.1.20:9100|Bar)
        /// </summary>
        public String ConnectionPath { get; set; }
        public decimal PaperWidthInch { get; set; }
        public HardwareDeviceConfig Config { get; set; }
        /// <summary>
        /// Name of the hub device the device is attached to
        /// </summary>
        public String HubDeviceName { get; set; }
    }
}
