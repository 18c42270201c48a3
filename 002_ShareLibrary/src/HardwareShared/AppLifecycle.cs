namespace HardwareShared;

/// <summary>
/// Pure event bridge. It owns no printing rules.
/// </summary>
public static class AppLifecycle
{
	static int foreground = 1;   // assume foreground until told otherwise
	public static event Action Resumed;
	public static bool IsForeground => Volatile.Read(ref foreground) == 1;
	public static void MarkForeground()
	{
		// The old value is returned, so Resumed fires only on a background-to-foreground change,
		// never on repeated calls.
		if (Interlocked.Exchange(ref foreground, 1) == 1) return;
		try { Resumed?.Invoke(); } catch { /* one subscriber must not break lifecycle */ }
	}
	public static void MarkBackground() => Interlocked.Exchange(ref foreground, 0);
}
