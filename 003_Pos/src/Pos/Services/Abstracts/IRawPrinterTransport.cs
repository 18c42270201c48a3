/*
 * Sends raw bytes to a configured printer and reports success as a bool.
 */
using DBModel;

namespace Pos.Services;

public interface IRawPrinterTransport
{
    Task<bool> SendAsync(PrinterTB printer, byte[] data);
}
