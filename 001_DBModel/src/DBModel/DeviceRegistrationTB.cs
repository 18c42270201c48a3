using DBModel.Enums;

namespace DBModel
{
    public class DeviceRegistrationTB : SystemId
    {
        public DeviceRegistrationTB()
        {
        }
        /// <summary>
        /// DeviceId is a non-nullable Guid, so an unset one is Guid.Empty.
        /// </summary>
        public Guid DeviceId { get; set; }
        public String DeviceName { get; set; }
        public LicenseModuleType ModuleType { get; set; }
    }
}
