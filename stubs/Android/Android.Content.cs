// Stands in for Android.Content (Context, Intent, IntentFilter, BroadcastReceiver, ReceiverFlags) and
// Android.Content.PM.ScreenOrientation of .NET for Android (Mono.Android).
// This machine has no Android system services: GetSystemService gives null for every name, so callers take
// their own "no device" branch.
namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        private readonly Dictionary<BroadcastReceiver, IntentFilter?> receivers = new();

        /// <summary>The system service registered under the name ("usb", "bluetooth", ...): none here, so null.</summary>
        public virtual Java.Lang.Object? GetSystemService(string name) => null;

        public Intent? RegisterReceiver(BroadcastReceiver? receiver, IntentFilter? filter)
            => RegisterReceiver(receiver, filter, ReceiverFlags.Exported);

        /// <summary>Registers the receiver for the filter's broadcasts; no sticky broadcast exists, so null.</summary>
        public Intent? RegisterReceiver(BroadcastReceiver? receiver, IntentFilter? filter, ReceiverFlags flags)
        {
            if (receiver != null)
                lock (receivers) receivers[receiver] = filter;
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver? receiver)
        {
            lock (receivers)
                if (receiver == null || !receivers.Remove(receiver))
                    throw new ArgumentException("Receiver not registered: " + receiver);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context? context, Intent? intent);
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(string? action)
        {
            Action = action;
        }

        public string? Action { get; set; }

        /// <summary>The boolean extra under the name; an intent made here carries no extras, so the default.</summary>
        public bool GetBooleanExtra(string? name, bool defaultValue) => defaultValue;
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string? action)
        {
            Action = action;
        }

        internal string? Action { get; }
    }

    [Flags]
    public enum ReceiverFlags
    {
        Exported = 2,
        NotExported = 4
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        FullSensor = 10
    }
}
