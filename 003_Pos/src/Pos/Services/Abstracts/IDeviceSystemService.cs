namespace Pos.Services;

/// <summary>
/// Abstracts device / OS services that require platform-specific code.
/// </summary>
public interface IDeviceSystemService
{
    /// <summary>
    /// Returns the list of printers available on this device/network.
    /// </summary>
    Task<List<string>> GetInstalledPrinters();

    /// <summary>
    /// Opens the device's calculator app.
    /// </summary>
    Task OpenCalculatorAsync();

    /// <summary>Open a URL in the device's default browser / action handler.</summary>
    Task OpenUrlAsync(string url);
}
