using System.Threading.Tasks;

namespace HardwareShared;

/// <summary>
/// Unknown is 0, the value of an unset field. The shown drivers read devices only over Network.
/// </summary>
public enum PrinterTransportKind
{
    Unknown = 0,
    Bluetooth = 1,
    Usb = 2,
    Network = 3
}

/// <summary>
/// Raw transport abstraction implemented per platform.
/// </summary>
public interface IRawHardwareTransport
{
    Task<bool> SendAsync(string connectionPath, byte[] data);
}

/// <summary>
/// Optional ESC/POS renderer facade (rasterize PDF pages to ESC/POS bytes).
/// </summary>
public interface IEscPosRenderer
{
    Task<byte[]?> RenderPdfToEscPosAsync(string pdfPath, decimal paperWidthInch);
}
