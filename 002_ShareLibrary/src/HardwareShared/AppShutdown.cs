using System.Diagnostics;
using Microsoft.Maui.Controls;

namespace HardwareShared;

/// <summary>
/// Single authority for shutting the whole process down (cross-cutting, app-lifecycle
/// scope). Callers request a terminal shutdown instead of reinventing per-caller exit logic.
/// </summary>
public static class AppShutdown
{
    /// <summary>
    /// This is how long Quit() gets before the floor kills the process.
    /// </summary>
    static readonly TimeSpan GracePeriod = TimeSpan.FromSeconds(2);
    static int _requested;

    public static void Request()
    {
        // Later calls schedule no second kill. The first request's timer stays in charge.
        if (Interlocked.Exchange(ref _requested, 1) == 1) return; // already requested

        // Background floor: if the UI never gets to act (app closed from background or no activity),
        // make sure the process still dies shortly after.
        _ = Task.Run(async () =>
        {
            // The timer starts before Quit(), so it still fires if Application.Current is null or
            // Quit throws.
            await Task.Delay(GracePeriod);
            try { Process.GetCurrentProcess().Kill(); } catch { }
        });

        // UI path: close the window first so the user sees a clean exit before the
        // background floor kicks in. Quit() ends the UI message loop; the floor above
        // only guarantees termination if this fires too late.
        try { Application.Current?.Quit(); } catch { }
    }
}
