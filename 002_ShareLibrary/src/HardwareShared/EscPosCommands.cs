/*
 * Produces raw printer byte streams: a plain-text ticket framed by fixed command sequences, a
 * fixed drawer sequence, and PDF rendering handed to the Android renderer on a worker thread.
 */
using System.IO;
using System.Text;

namespace HardwareShared;

public static class EscPosCommands
{
    public static byte[] BuildTextTicket(string text)
    {
        using var ms = new MemoryStream();
        ms.Write(new byte[] { 0x1B, 0x40 }, 0, 2);
        // Null text prints an empty ticket, and ASCII encoding turns any character outside 0–127
        // into '?'.
        var bytes = Encoding.ASCII.GetBytes((text ?? string.Empty) + "\n\n");
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(new byte[] { 0x1B, 0x64, 0x03 }, 0, 3);
        ms.Write(new byte[] { 0x1D, 0x56, 0x42, 0x00 }, 0, 4);
        return ms.ToArray();
    }

    public static readonly byte[] DrawerOpen = { 0x1B, 0x70, 0x00, 0x32, 0xFA };
}

public class EscPosRenderer : IEscPosRenderer
{
    public Task<byte[]> RenderPdfToEscPosAsync(string pdfPath, decimal paperWidthInch)
        => Task.Run(() => HardwareShared.Platforms.Android.AndroidEscPosRenderer
            .Render(pdfPath, paperWidthInch));
}
