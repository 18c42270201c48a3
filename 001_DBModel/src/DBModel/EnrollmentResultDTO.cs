namespace DBModel
{
    /// <summary>
    /// Answer to an enrollment or adoption: where the business API is and the station credential
    /// </summary>
    public class EnrollmentResultDTO
    {
        public string? ApiUrl { get; set; }
        public string? BusinessCode { get; set; }
        public string DeviceSecret { get; set; }
        public Guid? LocationId { get; set; }
        public string? StationName { get; set; }
    }
}
