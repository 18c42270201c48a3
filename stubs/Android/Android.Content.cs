// Stands in for Android.Content (Context, Intent, IntentFilter, BroadcastReceiver, ReceiverFlags) and
// Android.Content.PM.ScreenOrientation of .NET for Android (Mono.Android).
// This machine has no Android system services: GetSystemService gives null for every name, so callers take
// their own "no device" branch.
namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        private readonly HashSet<BroadcastReceiver> receivers = new();

        /// <summary>The system service registered under the name ("usb", "bluetooth", ...): none here, so null.</summary>
        public virtual Java.Lang.Object? GetSystemService(string name) => null;

        /// <summary>The running app's package name: here the name of the program that runs.</summary>
        public virtual string? PackageName => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name;

        /// <summary>Registers the receiver; no sticky broadcast exists, so null.</summary>
        public Intent? RegisterReceiver(BroadcastReceiver? receiver, IntentFilter? filter)
        {
            if (receiver != null)
                lock (receivers) receivers.Add(receiver);
            return null;
        }

        /// <summary>
        /// The flags are ignored here; on Android they decide whether other apps may send to the
        /// receiver.
        /// </summary>
        public Intent? RegisterReceiver(BroadcastReceiver? receiver, IntentFilter? filter, ReceiverFlags flags)
            => RegisterReceiver(receiver, filter);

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

        public string? Action { get; }

        /// <summary>Limits the intent to the named app; no other app is here, so the intent itself.</summary>
        public Intent SetPackage(string? packageName) => this;

        /// <summary>The boolean extra under the name; an intent made here carries no extras, so the default.</summary>
        public bool GetBooleanExtra(string? name, bool defaultValue) => defaultValue;
    }

    /// <summary>The broadcasts a receiver is registered for; none is ever sent here.</summary>
    public class IntentFilter : Java.Lang.Object
    {
        /// <summary>
        /// The action is dropped; on Android the receiver gets only broadcasts matching it.
        /// </summary>
        public IntentFilter(string? action)
        {
        }
    }

    [Flags]
    public enum ReceiverFlags
    {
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
