using DBModel.Enums;

namespace DBModel
{
    /// <summary>
    /// Name and module of a station, sent to the server when the station settings are saved
    /// </summary>
    public class StationInfoDTO
    {
        public Guid DeviceId { get; set; }
        public string DeviceName { get; set; }
        public LicenseModuleType? ModuleType { get; set; }
    }
}
