// Stands in for Android.Net.Nsd (NsdManager and its listeners, NsdServiceInfo, NsdProtocol, NsdFailure) of .NET for
// Android (Mono.Android). This machine has no network service discovery service: no "servicediscovery" system
// service exists, so no NsdManager is ever made; the types give the shape the callers use and implement.
using Android.Runtime;
using Java.Net;

namespace Android.Net.Nsd;

public abstract class NsdManager : Java.Lang.Object
{
    public abstract void DiscoverServices(string? serviceType, [GeneratedEnum] NsdProtocol protocolType, IDiscoveryListener? listener);

    public abstract void StopServiceDiscovery(IDiscoveryListener? listener);

    public abstract void ResolveService(NsdServiceInfo? serviceInfo, IResolveListener? listener);

    public interface IDiscoveryListener
    {
        void OnDiscoveryStarted(string? serviceType);

        void OnDiscoveryStopped(string? serviceType);

        void OnServiceFound(NsdServiceInfo? serviceInfo);

        void OnServiceLost(NsdServiceInfo? serviceInfo);

        void OnStartDiscoveryFailed(string? serviceType, [GeneratedEnum] NsdFailure errorCode);

        void OnStopDiscoveryFailed(string? serviceType, [GeneratedEnum] NsdFailure errorCode);
    }

    public interface IResolveListener
    {
        void OnResolveFailed(NsdServiceInfo? serviceInfo, [GeneratedEnum] NsdFailure errorCode);

        void OnServiceResolved(NsdServiceInfo? serviceInfo);
    }
}

/// <summary>A service found or resolved by discovery.</summary>
public abstract class NsdServiceInfo : Java.Lang.Object
{
    public abstract InetAddress? Host { get; }

    public abstract int Port { get; }

    public abstract string? ServiceName { get; }
}

public enum NsdProtocol
{
    DnsSd = 1
}

/// <summary>Discovery error codes: none arises here.</summary>
public enum NsdFailure
{
}
