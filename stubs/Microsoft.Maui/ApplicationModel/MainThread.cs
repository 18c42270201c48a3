// Stand-in for Microsoft.Maui.ApplicationModel.MainThread (Microsoft.Maui.Essentials): this host has no UI thread of
// its own (the page is rendered by the web host), so the action runs at once on the calling thread.
namespace Microsoft.Maui.ApplicationModel;

public static class MainThread
{
    public static void BeginInvokeOnMainThread(Action action)
    {
        ArgumentNullException.ThrowIfNull(action);
        action();
    }
}
