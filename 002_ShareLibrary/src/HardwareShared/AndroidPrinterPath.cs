/*
 * Builds and parses printer path strings shaped KIND|address|name, where KIND is BT, USB or NET.
 * The Format methods write these strings and GetKind classifies them by prefix. Each getter splits
 * on the separator, checks the kind and parses only the second segment, returning null when the
 * kind does not match or the address does not parse. For example FormatNetwork("host", 9100,
 * "Front") gives "NET|host:9100|Front", which GetNetworkEndpoint turns back into ("host", 9100).
 */
namespace HardwareShared;

/// <summary>
/// Canonical printer identifier strings owned at the HardwareShared layer.
/// </summary>
public static class AndroidPrinterPath
{
    public const char Separator = '|';
    public const int DefaultRawPort = 9100;

    public static string FormatBluetooth(string mac, string name) => $"BT{Separator}{mac}{Separator}{name}";
    public static string FormatUsb(int vendorId, int productId, string name) => $"USB{Separator}{vendorId}:{productId}{Separator}{name}";
    public static string FormatNetwork(string ip, int port, string name) => $"NET{Separator}{ip}:{port}{Separator}{name}";

    public static PrinterTransportKind GetKind(string printerPath)
    {
        // Null or empty paths are Unknown, so every getter returns null for them.
        if (string.IsNullOrEmpty(printerPath)) return PrinterTransportKind.Unknown;
        if (printerPath.StartsWith("BT" + Separator)) return PrinterTransportKind.Bluetooth;
        if (printerPath.StartsWith("USB" + Separator)) return PrinterTransportKind.Usb;
        if (printerPath.StartsWith("NET" + Separator)) return PrinterTransportKind.Network;
        return PrinterTransportKind.Unknown;
    }

    public static string? GetBluetoothMac(string printerPath)
    {
        var parts = Split(printerPath);
        return GetKind(printerPath) == PrinterTransportKind.Bluetooth && parts.Length >= 2 ? parts[1] : null;
    }

    public static (int VendorId, int ProductId)? GetUsbIds(string printerPath)
    {
        var parts = Split(printerPath);
        if (GetKind(printerPath) != PrinterTransportKind.Usb || parts.Length < 2) return null;
        // The address must be exactly two colon-separated integers: "1155:22304" gives (1155,
        // 22304), and anything else yields null.
        var ids = parts[1].Split(':');
        return ids.Length == 2 && int.TryParse(ids[0], out var vid) && int.TryParse(ids[1], out var pid)
            ? (vid, pid)
            : null;
    }

    public static (string Host, int Port)? GetNetworkEndpoint(string printerPath)
    {
        var parts = Split(printerPath);
        if (GetKind(printerPath) != PrinterTransportKind.Network || parts.Length < 2) return null;
        var endpoint = parts[1].Split(':');
        return endpoint.Length == 2 && !string.IsNullOrWhiteSpace(endpoint[0])
               && int.TryParse(endpoint[1], out var port)
            ? (endpoint[0], port)
            : null;
    }

    /// <summary>
    /// Returning an empty array instead of splitting a null path lets the callers' length checks
    /// reject it rather than throw.
    /// </summary>
    private static string[] Split(string printerPath)
        => string.IsNullOrEmpty(printerPath) ? Array.Empty<string>() : printerPath.Split(Separator);
}
