/*
 * Sends raw bytes to a printer's PrinterPath through the hardware transport. It returns false
 * without sending when the path is empty or the data is null or empty.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using DBModel;
using HardwareShared;

namespace Pos.Services;

public class RawPrinterTransport : IRawPrinterTransport
{
    private readonly IRawHardwareTransport transport;
    
    public RawPrinterTransport(IRawHardwareTransport transport)
    {
        this.transport = transport;
    }

    public Task<bool> SendAsync(PrinterTB printer, byte[] data)
    {
        if (string.IsNullOrEmpty(printer?.PrinterPath) || data is null || data.Length == 0)
            return Task.FromResult(false);

        return transport.SendAsync(printer.PrinterPath, data);
    }
}
