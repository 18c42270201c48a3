// Stand-in for Microsoft.Maui.Devices.DeviceDisplay / IDeviceDisplay (Microsoft.Maui.Essentials): the app is shown in a
// browser, not on a screen this process drives, so KeepScreenOn only holds the request.
namespace Microsoft.Maui.Devices;

public interface IDeviceDisplay
{
    bool KeepScreenOn { get; set; }
}

public static class DeviceDisplay
{
    public static IDeviceDisplay Current { get; } = new Display();

    sealed class Display : IDeviceDisplay
    {
        public bool KeepScreenOn { get; set; }
    }
}
