// Stand-in for Microsoft.Maui.Devices.DeviceInfo / IDeviceInfo / DevicePlatform (Microsoft.Maui.Essentials):
// describes the machine the app runs on (machine name, operating system and its version).
namespace Microsoft.Maui.Devices;

public interface IDeviceInfo
{
    string Name { get; }
    DevicePlatform Platform { get; }
    string VersionString { get; }
}

public static class DeviceInfo
{
    public static IDeviceInfo Current { get; } = new ThisMachine();

    public static DevicePlatform Platform => Current.Platform;

    sealed class ThisMachine : IDeviceInfo
    {
        public string Name => Environment.MachineName;

        /// <summary>
        /// MAUI Essentials defines no Linux platform; the Linux and Unknown values here are made
        /// only by this stub.
        /// </summary>
        public DevicePlatform Platform =>
            OperatingSystem.IsWindows() ? DevicePlatform.WinUI
            : OperatingSystem.IsMacOS() || OperatingSystem.IsMacCatalyst() ? DevicePlatform.MacCatalyst
            : new DevicePlatform(OperatingSystem.IsLinux() ? "Linux" : "Unknown");

        public string VersionString => Environment.OSVersion.Version.ToString();
    }
}

public readonly struct DevicePlatform : IEquatable<DevicePlatform>
{
    readonly string devicePlatform;

    internal DevicePlatform(string devicePlatform) => this.devicePlatform = devicePlatform;

    public static DevicePlatform Android { get; } = new("Android");
    public static DevicePlatform iOS { get; } = new("iOS");
    public static DevicePlatform MacCatalyst { get; } = new("MacCatalyst");
    public static DevicePlatform WinUI { get; } = new("WinUI");

    public bool Equals(DevicePlatform other) => string.Equals(devicePlatform, other.devicePlatform, StringComparison.Ordinal);
    public override bool Equals(object? obj) => obj is DevicePlatform other && Equals(other);
    public override int GetHashCode() => devicePlatform?.GetHashCode() ?? 0;
    public override string ToString() => devicePlatform ?? string.Empty;

    public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
    public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
}
