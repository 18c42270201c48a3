namespace HardwareShared;

/// <summary>
/// Shared DTO for a printer found by a platform discovery.
/// </summary>
public class PrinterDeviceInfo
{
    public string Name { get; set; }
    public string Path { get; set; }

    public PrinterDeviceInfo() { }
    public PrinterDeviceInfo(string name, string path) { Name = name; Path = path; }
}


public static class HardwareDiscovery
{
    /// <summary>
    /// This always goes through the Android discovery. No other platform branch exists here.
    /// </summary>
    public static async Task<List<PrinterDeviceInfo>> GetInstalledDevicesAsync()
        => await HardwareShared.Platforms.Android.AndroidPrinterDiscovery.GetDevicesAsync();
} 
