// Stands in for Android.Hardware.Usb (UsbManager, UsbDevice, UsbInterface, UsbEndpoint, UsbDeviceConnection,
// UsbAddressing) of .NET for Android (Mono.Android). This machine has no USB host service: no "usb" system service
// exists, so nothing here is ever made; the types only give the shape the callers use, for a platform that has it.
using Android.App;

namespace Android.Hardware.Usb;

public abstract class UsbManager : Java.Lang.Object
{
    /// <summary>Attached devices by device name.</summary>
    public abstract IDictionary<string, UsbDevice>? DeviceList { get; }

    public abstract bool HasPermission(UsbDevice? device);

    /// <summary>Asks the user; the answer is broadcast through <paramref name="pi"/> with the extra "permission".</summary>
    public abstract void RequestPermission(UsbDevice? device, PendingIntent? pi);

    public abstract UsbDeviceConnection? OpenDevice(UsbDevice? device);
}

public abstract class UsbDevice : Java.Lang.Object
{
    public abstract int VendorId { get; }

    public abstract int ProductId { get; }

    public abstract string? ProductName { get; }

    public abstract int InterfaceCount { get; }

    public abstract UsbInterface GetInterface(int index);
}

public abstract class UsbInterface : Java.Lang.Object
{
    public abstract int EndpointCount { get; }

    public abstract UsbEndpoint GetEndpoint(int index);
}

public abstract class UsbEndpoint : Java.Lang.Object
{
    public abstract UsbAddressing Direction { get; }

    public abstract UsbAddressing Type { get; }
}

public abstract class UsbDeviceConnection : Java.Lang.Object
{
    public abstract bool ClaimInterface(UsbInterface? intf, bool force);

    public abstract bool ReleaseInterface(UsbInterface? intf);

    /// <summary>Bytes sent, or a negative number on failure.</summary>
    public abstract int BulkTransfer(UsbEndpoint? endpoint, byte[]? buffer, int offset, int length, int timeout);

    public abstract void Close();
}

/// <summary>Endpoint direction and transfer type constants (UsbConstants).</summary>
public enum UsbAddressing
{
    Out = 0,
    XferBulk = 2
}
