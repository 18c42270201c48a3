// Stand-in for Microsoft.Maui.ApplicationModel.Launcher (Microsoft.Maui.Essentials): the app runs without a desktop of
// its own, so nothing is started here; every absolute URI handed over is recorded in OpenedUris, in order.
using System.Collections.Concurrent;

namespace Microsoft.Maui.ApplicationModel;

public static class Launcher
{
    static readonly ConcurrentQueue<Uri> opened = new();

    public static IReadOnlyCollection<Uri> OpenedUris => opened;

    public static Task<bool> CanOpenAsync(string uri)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(uri);
        return Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));
    }

    public static Task<bool> OpenAsync(string uri)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(uri);
        return OpenAsync(new Uri(uri));
    }

    public static Task<bool> OpenAsync(Uri uri)
    {
        ArgumentNullException.ThrowIfNull(uri);
        opened.Enqueue(uri);
        return Task.FromResult(true);
    }
}
