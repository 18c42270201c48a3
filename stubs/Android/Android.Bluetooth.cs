// Stands in for Android.Bluetooth (BluetoothManager, BluetoothAdapter, BluetoothDevice, BluetoothSocket) of .NET for
// Android (Mono.Android). This machine has no Bluetooth radio: no "bluetooth" system service exists, so nothing here
// is ever made; the types only give the shape the callers use, for a platform that has the hardware.
using Java.Util;

namespace Android.Bluetooth;

public abstract class BluetoothManager : Java.Lang.Object
{
    public abstract BluetoothAdapter? Adapter { get; }
}

public abstract class BluetoothAdapter : Java.Lang.Object
{
    public abstract bool IsEnabled { get; }

    public abstract ICollection<BluetoothDevice>? BondedDevices { get; }

    public abstract BluetoothDevice? GetRemoteDevice(string? address);

    public abstract bool CancelDiscovery();
}

public abstract class BluetoothDevice : Java.Lang.Object
{
    public abstract string? Address { get; }

    public abstract string? Name { get; }

    public abstract BluetoothSocket CreateRfcommSocketToServiceRecord(UUID? uuid);
}

public abstract class BluetoothSocket : Java.Lang.Object
{
    public abstract Stream OutputStream { get; }

    public abstract void Connect();

    public abstract void Close();
}
