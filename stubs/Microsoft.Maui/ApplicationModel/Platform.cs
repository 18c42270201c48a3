// Stand-in for Microsoft.Maui.ApplicationModel.Platform (Microsoft.Maui.Essentials, Android build): this host has one
// stand-in Android activity for the whole process, which records what the app asks of it (e.g. RequestedOrientation).
namespace Microsoft.Maui.ApplicationModel;

public static class Platform
{
    public static Android.App.Activity? CurrentActivity { get; } = new();
}
