namespace DBModel
{
    /// <summary>
    /// Request to enroll a station with a business activation code
    /// </summary>
    public class RedeemEnrollmentDTO
    {
        public string Code { get; set; }
        public Guid DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string Platform { get; set; }
        public string AppVersion { get; set; }
    }
}
