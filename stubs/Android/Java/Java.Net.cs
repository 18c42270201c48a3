// Stands in for Java.Net.InetAddress of .NET for Android (Mono.Android): the address NsdServiceInfo.Host gives.
// Only network service discovery hands one out, and this machine has none (see Android.Net.Nsd.cs).
namespace Java.Net;

public abstract class InetAddress : Java.Lang.Object
{
    /// <summary>The address in text form ("192.0.2.1").</summary>
    public abstract string? HostAddress { get; }
}
