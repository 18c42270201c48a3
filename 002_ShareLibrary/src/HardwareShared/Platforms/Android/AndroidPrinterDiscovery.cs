/*
 * Lists candidate printers on Android. It combines paired Bluetooth devices, attached USB devices
 * and, in the async variant only, printers advertised over DNS-SD on the local network. Each entry
 * pairs a display label with a connection path built by AndroidPrinterPath. Network discovery
 * browses each service type for a fixed window, while a static queue resolves found services one
 * at a time; resolved hosts are deduplicated by host and port. Failures in any source are logged
 * and skipped, so the other sources still contribute.
 */
using Android.Bluetooth;
using Android.Hardware.Usb;
using Android.Net.Nsd;
using Android.Runtime;
using Android.Util;
using HardwareShared.Platforms;

namespace HardwareShared.Platforms.Android;

public static class AndroidPrinterDiscovery
{
    private const string DiagTag = "POSDIAG";

    /// <summary>
    /// Both types are browsed at the same time. Ports from any type not starting with
    /// _pdl-datastream are replaced by the raw port.
    /// </summary>
    private static readonly string[] PrinterServiceTypes = { "_pdl-datastream._tcp.", "_printer._tcp." };

    /// <summary>
    /// Fixed browse window: whenever NsdManager is available, GetDevicesAsync takes at least this
    /// long.
    /// </summary>
    private const int NetworkDiscoveryTimeoutMs = 4000;

    /// <summary>
    /// Shared by every discovery run. ResolveLock guards PendingResolves and _resolving, which
    /// stays true while a resolve chain is active.
    /// </summary>
    private static readonly object ResolveLock = new object();
    private static readonly Queue<(NsdManager Nsd, NsdServiceInfo? Info, ResolveListener Listener)> PendingResolves = new();
    private static bool _resolving;

    public static async Task<List<PrinterDeviceInfo>> GetDevicesAsync()
    {
        // The order of the sources fixes the list order: Bluetooth, then USB, then network.
        var result = new List<PrinterDeviceInfo>();
        AddBluetoothDevices(result);
        AddUsbDevices(result);
        await AddNetworkDevicesAsync(result);
        return result;
    }

    /// <summary>
    /// Synchronous variant; it skips network discovery, so it returns without the browse delay.
    /// </summary>
    public static List<PrinterDeviceInfo> GetDevices()
    {
        var result = new List<PrinterDeviceInfo>();
        AddBluetoothDevices(result);
        AddUsbDevices(result);
        return result;
    }

    private static void AddBluetoothDevices(List<PrinterDeviceInfo> result)
    {
        try
        {
            var manager = (BluetoothManager?)global::Android.App.Application.Context.GetSystemService("bluetooth");
            var adapter = manager?.Adapter;
            // A missing or disabled adapter yields no Bluetooth entries but does not stop the USB
            // or network enumeration.
            if (adapter == null || !adapter.IsEnabled)
            {
                global::Android.Util.Log.Warn(DiagTag, "Bluetooth adapter null o deshabilitado");
                return;
            }

            // Only bonded devices are listed; no scan is made. A device with no name is labelled
            // by its MAC address.
            foreach (var device in adapter.BondedDevices ?? new List<BluetoothDevice>())
            {
                if (device?.Address == null)
                    continue;

                var name = string.IsNullOrWhiteSpace(device.Name) ? device.Address : device.Name;
                result.Add(new PrinterDeviceInfo(
                    $"{name} (Bluetooth)",
                    AndroidPrinterPath.FormatBluetooth(device.Address, name)));
            }
        }
        catch (Exception ex)
        {
            global::Android.Util.Log.Warn(DiagTag, $"Fallo enumerando Bluetooth: {ex.Message}");
        }
    }

    private static void AddUsbDevices(List<PrinterDeviceInfo> result)
    {
        try
        {
            var manager = (UsbManager?)global::Android.App.Application.Context.GetSystemService("usb");
            if (manager?.DeviceList == null)
            {
                global::Android.Util.Log.Warn(DiagTag, "UsbManager.DeviceList null");
                return;
            }

            // Every attached USB device is listed, with no check that it is a printer. An unnamed
            // one shows its ids, e.g. "USB 1234:5678 (USB)".
            foreach (var device in manager.DeviceList.Values)
            {
                if (device == null)
                    continue;

                var name = string.IsNullOrWhiteSpace(device.ProductName)
                    ? $"USB {device.VendorId}:{device.ProductId}"
                    : device.ProductName;
                result.Add(new PrinterDeviceInfo(
                    $"{name} (USB)",
                    AndroidPrinterPath.FormatUsb(device.VendorId, device.ProductId, name)));
            }
        }
        catch (Exception ex)
        {
            global::Android.Util.Log.Warn(DiagTag, $"Fallo enumerando USB: {ex.Message}");
        }
    }

    private static async Task AddNetworkDevicesAsync(List<PrinterDeviceInfo> result)
    {
        try
        {
            var nsd = (NsdManager?)global::Android.App.Application.Context.GetSystemService("servicediscovery");
            if (nsd == null)
            {
                global::Android.Util.Log.Warn(DiagTag, "NsdManager null");
                return;
            }

            // Resolve callbacks can run at the same time as this method, so found and seen are
            // only touched under gate.
            var gate = new object();
            var found = new List<PrinterDeviceInfo>();
            var seen = new HashSet<string>();

            void AddFound(string ip, int port, string? name)
            {
                if (string.IsNullOrWhiteSpace(ip))
                    return;

                lock (gate)
                {
                    // Deduplicates by host and port, so a printer reported under both service
                    // types with the same final port is listed once.
                    var key = $"{ip}:{port}";
                    if (!seen.Add(key))
                        return;

                    var display = string.IsNullOrWhiteSpace(name) ? ip : name;
                    found.Add(new PrinterDeviceInfo(
                        $"{display} (WiFi)",
                        AndroidPrinterPath.FormatNetwork(ip, port, display)));
                }
            }

            var listeners = new List<DiscoveryListener>();
            foreach (var serviceType in PrinterServiceTypes)
            {
                try
                {
                    // DNS-SD port for _printer._tcp is the LPD port (515), but the
                    // device itself speaks raw 9100, so any device found under an
                    // lp/lpd-style service type actually needs 9100 for printing.
                    var forceRaw = !serviceType.StartsWith("_pdl-datastream");
                    var listener = new DiscoveryListener(nsd, AddFound, forceRaw);
                    // If one type fails to start, the failure is logged and the other type still
                    // runs; only the listeners that started are stopped later.
                    nsd.DiscoverServices(serviceType, NsdProtocol.DnsSd, listener);
                    listeners.Add(listener);
                }
                catch (Exception ex)
                {
                    global::Android.Util.Log.Warn(DiagTag, $"DiscoverServices {serviceType} falló: {ex.Message}");
                }
            }

            await Task.Delay(NetworkDiscoveryTimeoutMs);

            foreach (var listener in listeners)
            {
                try
                {
                    // Stop errors are ignored so that one listener cannot keep the others from
                    // stopping or the results from being returned.
                    nsd.StopServiceDiscovery(listener);
                }
                catch
                {
                }
            }

            lock (gate)
            {
                // Copied under gate because a late resolve callback may still be adding to found.
                result.AddRange(found);
            }
        }
        catch (Exception ex)
        {
            global::Android.Util.Log.Warn(DiagTag, $"Fallo descubriendo impresoras de red: {ex.Message}");
        }
    }

    /// <summary>
    /// Queues a resolve and starts draining only when no drain is active; otherwise the running
    /// chain picks the entry up from a listener callback.
    /// </summary>
    private static void EnqueueResolve(NsdManager nsd, NsdServiceInfo? info, ResolveListener listener)
    {
        lock (ResolveLock)
        {
            PendingResolves.Enqueue((nsd, info, listener));
            if (_resolving)
                return;
            _resolving = true;
        }
        ResolveNext();
    }

    /// <summary>
    /// Starts at most one ResolveService call and returns; that listener's callback calls back in
    /// to start the next. If ResolveService throws, the loop moves to the next entry. An empty
    /// queue clears _resolving, so the next enqueue restarts the chain.
    /// </summary>
    private static void ResolveNext()
    {
        while (true)
        {
            (NsdManager Nsd, NsdServiceInfo? Info, ResolveListener Listener) next;
            lock (ResolveLock)
            {
                if (PendingResolves.Count == 0)
                {
                    _resolving = false;
                    return;
                }
                next = PendingResolves.Dequeue();
            }
            try
            {
                next.Nsd.ResolveService(next.Info, next.Listener);
                return;
            }
            catch (Exception ex)
            {
                global::Android.Util.Log.Warn(DiagTag, $"ResolveService falló: {ex.Message}");
            }
        }
    }

    private class DiscoveryListener : Java.Lang.Object, NsdManager.IDiscoveryListener
    {
        private readonly NsdManager _nsd;
        private readonly Action<string, int, string?> _onResolved;
        private readonly bool _forceRawPort;

        public DiscoveryListener(NsdManager nsd, Action<string, int, string?> onResolved, bool forceRawPort)
        {
            _nsd = nsd;
            _onResolved = onResolved;
            _forceRawPort = forceRawPort;
        }

        public void OnServiceFound(NsdServiceInfo? serviceInfo)
        {
            try
            {
                // Each found service gets its own ResolveListener, which carries the port policy
                // of the type being browsed.
                EnqueueResolve(_nsd, serviceInfo, new ResolveListener(_onResolved, _forceRawPort));
            }
            catch (Exception ex)
            {
                global::Android.Util.Log.Warn(DiagTag, $"ResolveService falló: {ex.Message}");
            }
        }

        public void OnServiceLost(NsdServiceInfo? serviceInfo)
        {
        }

        public void OnDiscoveryStarted(string? serviceType)
        {
        }

        public void OnDiscoveryStopped(string? serviceType)
        {
        }

        public void OnStartDiscoveryFailed(string? serviceType, [GeneratedEnum] NsdFailure errorCode)
        {
            global::Android.Util.Log.Warn(DiagTag, $"StartDiscovery {serviceType} error {errorCode}");
        }

        public void OnStopDiscoveryFailed(string? serviceType, [GeneratedEnum] NsdFailure errorCode)
        {
        }
    }

    private class ResolveListener : Java.Lang.Object, NsdManager.IResolveListener
    {
        private readonly Action<string, int, string?> _onResolved;
        private readonly bool _forceRawPort;

        public ResolveListener(Action<string, int, string?> onResolved, bool forceRawPort)
        {
            _onResolved = onResolved;
            _forceRawPort = forceRawPort;
        }

        public void OnServiceResolved(NsdServiceInfo? serviceInfo)
        {
            try
            {
                string? ip = serviceInfo?.Host?.HostAddress;
                // Example: a _printer._tcp result advertised on 515 becomes DefaultRawPort, while
                // a _pdl-datastream result keeps its advertised port unless that port is zero or
                // less.
                int port = _forceRawPort ? AndroidPrinterPath.DefaultRawPort : serviceInfo!.Port;
                if (port <= 0)
                    port = AndroidPrinterPath.DefaultRawPort;

                // A null host reaches AddFound, which drops it as blank.
                _onResolved(ip!, port, serviceInfo?.ServiceName);
            }
            catch (Exception ex)
            {
                global::Android.Util.Log.Warn(DiagTag, $"OnServiceResolved falló: {ex.Message}");
            }
            finally
            {
                // Placed in finally so the queue keeps moving even when reporting this result
                // throws.
                ResolveNext();
            }
        }

        public void OnResolveFailed(NsdServiceInfo? serviceInfo, [GeneratedEnum] NsdFailure errorCode)
        {
            global::Android.Util.Log.Warn(DiagTag, $"Resolve {serviceInfo?.ServiceName} error {errorCode}");
            // A failed resolve also advances the queue; without this, services still waiting would
            // never be resolved.
            ResolveNext();
        }
    }
}
