/*
 * Sends raw bytes to a printer path through the Android sender. It returns false for an empty path
 * or empty data, and when starting the send throws.
 */
using HardwareShared.Platforms.Android;

namespace HardwareShared;

public class RawHardwareTransport : IRawHardwareTransport
{
    public Task<bool> SendAsync(string connectionPath, byte[] data)
    {
        try
        {
            if (string.IsNullOrEmpty(connectionPath) || data == null || data.Length == 0)
                return Task.FromResult(false);

            return AndroidRawPrinter.SendAsync(connectionPath, data);
        }
        catch
        {
        }

        return Task.FromResult(false);
    }
}
