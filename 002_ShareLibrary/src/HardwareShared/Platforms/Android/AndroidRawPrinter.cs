/*
 * Sends raw printer bytes on Android to a Bluetooth, USB or network printer, chosen by the kind
 * encoded in the printer path. Every payload first gets a clearing preamble. Each transport opens
 * its own connection per call, writes the whole buffer, closes the connection and reports only
 * true or false; exceptions become false. A USB send may first ask the user for device permission,
 * through a broadcast receiver that completes a task.
 */
using System.Linq;
using System.Net.Sockets;
using Android.Bluetooth;
using Android.Content;
using Android.Hardware.Usb;
using Java.Util;

namespace HardwareShared.Platforms.Android;

public static class AndroidRawPrinter
{
    private const string UsbPermissionAction = "com.hardwarehub.USB_PERMISSION";
    /// <summary>
    /// RFCOMM service-record UUID used to open the Bluetooth socket.
    /// </summary>
    private static readonly string SppUuid = "00001101-0000-1000-8000-00805F9B34FB";

    public static async Task<bool> SendAsync(string printerPath, byte[] data)
    {
        // Neutralize any state a previous job left on the printer before
        // printing the real payload.
        data = PrependClearPreamble(data);

        // An unrecognized path kind returns false without opening anything.
        switch (AndroidPrinterPath.GetKind(printerPath))
        {
            case PrinterTransportKind.Bluetooth:
                return await SendBluetoothAsync(AndroidPrinterPath.GetBluetoothMac(printerPath), data);
            case PrinterTransportKind.Usb:
                return await SendUsbAsync(AndroidPrinterPath.GetUsbIds(printerPath), data);
            case PrinterTransportKind.Network:
                return await SendNetworkAsync(AndroidPrinterPath.GetNetworkEndpoint(printerPath), data);
            default:
                return false;
        }
    }

    private static async Task<bool> SendNetworkAsync((string host, int port)? endpoint, byte[] data)
    {
        // With no endpoint there is nothing to connect to, so the send is reported as failed.
        if (endpoint == null)
            return false;

        try
        {
            using var client = new TcpClient();
            var connectTask = client.ConnectAsync(endpoint.Value.host, endpoint.Value.port);
            // The connection attempt is capped at 5000 ms, and a timeout or an unconnected client
            // counts as failure. The writes that follow have no explicit timeout.
            if (await Task.WhenAny(connectTask, Task.Delay(5000)) != connectTask || !client.Connected)
                return false;

            await connectTask;
            using var stream = client.GetStream();
            await stream.WriteAsync(data, 0, data.Length);
            // True means the bytes were handed to the socket, not that the printer printed them.
            await stream.FlushAsync();
            return true;
        }
        catch (Exception ex)
        {
            global::Android.Util.Log.Warn("POSDIAG", $"Fallo enviando por red: {ex.Message}");
            return false;
        }
    }

    // 512 NUL bytes, then CAN and ESC @ (init / RESET), ahead of the receipt data.
    private static byte[] PrependClearPreamble(byte[] data)
    {
        // Unassigned bytes are zero, which forms the NUL run. Example: a 100-byte payload becomes
        // 615 bytes, with the payload starting at index 515.
        var result = new byte[512 + 3 + data.Length];
        result[512] = 0x18; // CAN — cancel any pending transaction
        result[513] = 0x1B; // ESC @ — reset
        result[514] = 0x40;
        Buffer.BlockCopy(data, 0, result, 515, data.Length);
        return result;
    }

    private static Task<bool> SendBluetoothAsync(string mac, byte[] data)
    {
        // The whole send runs on a thread-pool thread because Connect, Write and Sleep block.
        return Task.Run(() =>
        {
            BluetoothSocket? socket = null;
            try
            {
                if (string.IsNullOrEmpty(mac))
                    return false;

                var manager = (BluetoothManager?)global::Android.App.Application.Context.GetSystemService("bluetooth");
                var adapter = manager?.Adapter;
                if (adapter == null || !adapter.IsEnabled)
                    return false;

                var device = adapter.GetRemoteDevice(mac);
                if (device == null)
                    return false;

                socket = device.CreateRfcommSocketToServiceRecord(UUID.FromString(SppUuid));
                // Discovery is cancelled before connecting, and a failure to cancel is ignored.
                try { adapter.CancelDiscovery(); } catch { }
                socket.Connect();

                // Chunk into small writes with pauses so the SPP serial link
                // is not overrun by a single large write.
                const int chunkSize = 512;
                for (var offset = 0; offset < data.Length; offset += chunkSize)
                {
                    // Example: 1,539 bytes are sent as writes of 512, 512, 512 and 3, each
                    // followed by a flush and a 30 ms pause.
                    var count = Math.Min(chunkSize, data.Length - offset);
                    socket.OutputStream.Write(data, offset, count);
                    socket.OutputStream.Flush();
                    Thread.Sleep(30);
                }

                // Waits once more before the socket is closed in finally, so the final chunk is
                // not cut off by the close.
                Thread.Sleep(300);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                try { socket?.Close(); } catch { }
            }
        });
    }

    private static async Task<bool> SendUsbAsync((int vid, int pid)? ids, byte[] data)
    {
        UsbDeviceConnection? connection = null;
        try
        {
            if (ids == null)
                return false;

            var context = global::Android.App.Application.Context;
            var manager = (UsbManager?)context.GetSystemService("usb");
            if (manager?.DeviceList == null)
                return false;

            var device = manager.DeviceList.Values.FirstOrDefault(d => d.VendorId == ids.Value.vid && d.ProductId == ids.Value.pid);
            if (device == null)
                return false;

            if (!manager.HasPermission(device))
            {
                // Waits for the user's answer; a denial ends the send with false.
                if (!await RequestUsbPermissionAsync(context, manager, device))
                    return false;
            }

            UsbInterface? iface = null;
            UsbEndpoint? endpoint = null;
            // Takes the first bulk OUT endpoint in interface order; the outer loop stops as soon
            // as one is found.
            for (var i = 0; i < device.InterfaceCount && endpoint == null; i++)
            {
                var currentInterface = device.GetInterface(i);
                for (var e = 0; e < currentInterface.EndpointCount; e++)
                {
                    var currentEndpoint = currentInterface.GetEndpoint(e);
                    if (currentEndpoint.Direction == UsbAddressing.Out &&
                        currentEndpoint.Type == UsbAddressing.XferBulk)
                    {
                        iface = currentInterface;
                        endpoint = currentEndpoint;
                        break;
                    }
                }
            }

            if (iface == null || endpoint == null)
                return false;

            connection = manager.OpenDevice(device);
            // The interface is claimed with force set, so it can be taken from a kernel driver;
            // failure to open or claim ends with false.
            if (connection == null || !connection.ClaimInterface(iface, true))
                return false;

            var written = 0;
            while (written < data.Length)
            {
                // Data goes in blocks of at most 16 KiB with a 5000 ms timeout each, advancing by
                // the count actually transferred. Example: 40,000 bytes, if fully accepted, take
                // 16,384, 16,384 and 7,232.
                var count = Math.Min(16 * 1024, data.Length - written);
                var transferred = connection.BulkTransfer(endpoint, data, written, count, 5000);
                // Zero or a negative count means a timeout or error; the interface is released
                // here and the connection is closed in finally.
                if (transferred <= 0)
                {
                    connection.ReleaseInterface(iface);
                    return false;
                }

                written += transferred;
            }

            connection.ReleaseInterface(iface);
            return true;
        }
        catch
        {
            return false;
        }
        finally
        {
            try { connection?.Close(); } catch { }
        }
    }

    /// <summary>
    /// The receiver is registered before the request, so the answer cannot arrive before anyone is
    /// listening. The returned task is completed by the receiver, or with false if setup throws.
    /// </summary>
    private static Task<bool> RequestUsbPermissionAsync(Context context, UsbManager manager, UsbDevice device)
    {
        var tcs = new TaskCompletionSource<bool>();

        try
        {
            var receiver = new UsbPermissionReceiver(tcs, device);
            var filter = new IntentFilter(UsbPermissionAction);
            // On API 33 and later the receiver is registered as not exported.
            if (OperatingSystem.IsAndroidVersionAtLeast(33))
                context.RegisterReceiver(receiver, filter, ReceiverFlags.NotExported);
            else
                context.RegisterReceiver(receiver, filter);

            // The system adds the grant result to the intent as an extra, and from API 31 a
            // mutability flag is required, so Mutable is set there.
            var flags = OperatingSystem.IsAndroidVersionAtLeast(31)
                ? global::Android.App.PendingIntentFlags.Mutable
                : 0;
            // SetPackage makes the broadcast explicit to this app, so it still reaches the
            // not-exported receiver.
            var pendingIntent = global::Android.App.PendingIntent.GetBroadcast(
                context,
                0,
                new Intent(UsbPermissionAction).SetPackage(context.PackageName),
                flags);

            manager.RequestPermission(device, pendingIntent);
        }
        catch
        {
            tcs.TrySetResult(false);
        }

        return tcs.Task;
    }

    private class UsbPermissionReceiver : BroadcastReceiver
    {
        private readonly TaskCompletionSource<bool> _tcs;
        private readonly UsbDevice _device;

        public UsbPermissionReceiver(TaskCompletionSource<bool> tcs, UsbDevice device)
        {
            _tcs = tcs;
            _device = device;
        }

        public override void OnReceive(Context? context, Intent? intent)
        {
            try
            {
                // Other actions are ignored, but the finally block still unregisters the receiver.
                if (intent!.Action != UsbPermissionAction)
                    return;

                // A missing extra counts as denied.
                var granted = intent.GetBooleanExtra("permission", false);
                _tcs.TrySetResult(granted);
            }
            catch
            {
                _tcs.TrySetResult(false);
            }
            finally
            {
                // Unregisters after the first broadcast received, so each permission request uses
                // its receiver only once.
                try { context!.UnregisterReceiver(this); } catch { }
            }
        }
    }
}
