// Stands in for Android.App (Application, Activity, PendingIntent, PendingIntentFlags) of .NET for Android (Mono.Android).
using Android.Content;
using Android.Content.PM;

namespace Android.App;

public class Application : Context
{
    /// <summary>The application's context (the one Application of this process).</summary>
    public static Context Context { get; } = new Application();
}

/// <summary>A screen of the app: records the orientation it is asked for; no UI thread is separate here.</summary>
public class Activity : Context
{
    public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

    public void RunOnUiThread(Action action) => action();
}

/// <summary>An intent to broadcast later; only UsbManager.RequestPermission takes one, and no UsbManager exists here.</summary>
public sealed class PendingIntent : Java.Lang.Object
{
    private PendingIntent()
    {
    }

    public static PendingIntent? GetBroadcast(Context? context, int requestCode, Intent intent, PendingIntentFlags flags)
        => new();
}

[Flags]
public enum PendingIntentFlags
{
    Mutable = 33554432
}
