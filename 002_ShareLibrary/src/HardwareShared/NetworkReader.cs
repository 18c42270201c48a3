/*
 * Sends an optional poll frame to a TCP endpoint and returns the ASCII text received up to the
 * first line break, end of stream or timeout. Connecting has its own fixed 5-second limit and
 * returns null when it expires. timeoutMs bounds only the read phase, and a read timeout returns
 * whatever text was collected, which may be empty.
 */
using System.Net.Sockets;
using System.Text;

namespace HardwareShared;

/// <summary>
/// Opens a TCP connection, optionally writes a poll frame, then reads whatever the
/// printer echoes back until a line break, EOF, or the timeout.
/// </summary>
public static class NetworkReader
{
    public static async Task<string> QueryAsync(string ip, int port,
        byte[] poll, int timeoutMs)
    {
        using var client = new TcpClient();
        var connectTask = client.ConnectAsync(ip, port);
        if (await Task.WhenAny(connectTask, Task.Delay(5000)) != connectTask || !client.Connected)
            return null;
        await connectTask;

        using var stream = client.GetStream();
        if (poll != null && poll.Length > 0)
        {
            await stream.WriteAsync(poll, 0, poll.Length);
            await stream.FlushAsync();
        }

        var sb = new StringBuilder();
        var buffer = new byte[256];
        using var cts = new CancellationTokenSource(timeoutMs);
        try
        {
            while (!cts.IsCancellationRequested)
            {
                var readTask = stream.ReadAsync(buffer, 0, buffer.Length, cts.Token);
                // The delay is tied to the same token, so a stalled read ends at the deadline
                // instead of blocking.
                if (await Task.WhenAny(readTask, Task.Delay(timeoutMs, cts.Token)) != readTask)
                    break;
                var n = await readTask;
                if (n <= 0) break;
                sb.Append(Encoding.ASCII.GetString(buffer, 0, n));
                // The whole collected text is checked, so a break in any chunk ends the loop, and
                // the break characters stay in the result.
                if (sb.ToString().Contains('\n') || sb.ToString().Contains('\r')) break;
            }
        }
        catch (OperationCanceledException) { }
        return sb.ToString();
    }
}
