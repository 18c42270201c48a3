using DBModel;

namespace Pos.Services;

/// <summary>
/// Mapping: local default receipt printer → remote hardware device (with printer).
/// </summary>
public interface IRemotePrinterService
{
    /// <summary>
    /// Null when no remote device is mapped.
    /// </summary>
    HardwareDeviceDTO? GetReceiptDevice();

    void SetReceiptDevice(HardwareDeviceDTO? device);

    void Clear();
}
