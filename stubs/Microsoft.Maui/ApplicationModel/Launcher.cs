// Stand-in for Microsoft.Maui.ApplicationModel.Launcher (Microsoft.Maui.Essentials): the app runs without a desktop of
// its own, so no app is here to open a URI: none can be opened, and nothing is started.
namespace Microsoft.Maui.ApplicationModel;

public static class Launcher
{
    public static Task<bool> CanOpenAsync(string uri) => Task.FromResult(false);

    public static Task<bool> OpenAsync(string uri) => Task.FromResult(false);

    public static Task<bool> OpenAsync(Uri uri) => Task.FromResult(false);
}
