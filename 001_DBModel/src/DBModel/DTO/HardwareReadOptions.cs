namespace DBModel.DTO;

/// <summary>
/// Options to read a scale or a scanner
/// </summary>
public class HardwareReadOptions
{
    /// <summary>
    /// Defaults to 0 when not set; no range is enforced here.
    /// </summary>
    public int TimeoutMs { get; set; }
}
