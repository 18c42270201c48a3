namespace DBModel.DTO;

/// <summary>
/// Application version offered as update
/// </summary>
public class AppUpdateManifestDTO
{
    /// <summary>
    /// Version code
    /// </summary>
    public int Code { get; set; }
    /// <summary>
    /// Version text shown to the user
    /// </summary>
    public string Display { get; set; }
    public bool Mandatory { get; set; }
}
