namespace DBModel.DTO;

/// <summary>
/// Licence expiry notice shown to the station (see ShareLibrary.LicenseExpiryPolicy)
/// </summary>
public class LicenseExpiryNoticeDTO
{
    public bool Show { get; set; }
    public bool Urgent { get; set; }
    public bool InGrace { get; set; }
    /// <summary>
    /// DaysLeft and both dates are nullable; callers must handle each one missing.
    /// </summary>
    public int? DaysLeft { get; set; }
    public string BusinessName { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public DateTime? GraceEndsUtc { get; set; }
}
