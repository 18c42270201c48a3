namespace DBModel
{
    /// <summary>
    /// Request of a station that has no device secret to be adopted again by its business
    /// </summary>
    public class AdoptDeviceDTO
    {
        public Guid DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string Platform { get; set; }
        public string AppVersion { get; set; }
    }
}
