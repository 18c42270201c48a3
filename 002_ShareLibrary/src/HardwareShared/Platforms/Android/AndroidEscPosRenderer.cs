using Android.Graphics;
using Android.Graphics.Pdf;
using Android.OS;
using System;
using System.IO;

namespace HardwareShared.Platforms.Android
{
    /// <summary>
    /// Renders a PDF to ESC/POS raster bytes for thermal printers, using the native
    /// PdfRenderer and Android.Graphics.
    /// </summary>
    public static class AndroidEscPosRenderer
    {
        /// <summary>Thermal print head resolution in dots per inch.</summary>
        private const int Dpi = 203;
        /// <summary>Luminance below this prints a dot — receipt quotations are thin black text on white.</summary>
        private const int Threshold = 128;
        /// <summary>Rows per GS v 0 band; bands also let TrimmedHeight() drop the page's trailing white space.</summary>
        private const int BandHeight = 24;
        /// <summary>Blank rows kept after the last printed row.</summary>
        private const int TrailingPadRows = 16;

        /// <summary>
        /// paperWidthInch: printable paper width in inches. null when the PDF is missing or unreadable.
        /// </summary>
        public static byte[] Render(string pdfPath, decimal paperWidthInch)
        {
            if (string.IsNullOrEmpty(pdfPath) || !File.Exists(pdfPath)) return null;
            int width = (int)(paperWidthInch * Dpi);
            if (width <= 0) width = 384;            // default width when none is given
            // Example: 2 inches gives 406 dots, trimmed to 400 (50 bytes per row).
            width -= width % 8;                     // band row bytes are width/8
            ParcelFileDescriptor fd = null;
            PdfRenderer renderer = null;
            try
            {
                fd = ParcelFileDescriptor.Open(new Java.IO.File(pdfPath), ParcelFileMode.ReadOnly);
                renderer = new PdfRenderer(fd);
                using (var ms = new MemoryStream())
                {
                    // Sent once; pages follow back to back with no separator.
                    ms.Write(new byte[] { 0x1B, 0x40 }, 0, 2);      // ESC @ — init
                    for (int i = 0; i < renderer.PageCount; i++)
                        using (var page = renderer.OpenPage(i))
                        {
                            // Keeps the page's aspect ratio at the target width. The long cast
                            // keeps Height*width from overflowing int. Example: a 612x792 page at
                            // 576 dots gives 745 rows.
                            int height = Math.Max(1, (int)((long)page.Height * width / page.Width));
                            using (var bmp = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888))
                            {
                                using (var canvas = new Canvas(bmp)) canvas.DrawColor(Color.White);
                                // Render() alpha-blends onto the bitmap's existing contents; the white
                                // fill above is what makes unset areas print as blank white.
                                page.Render(bmp, null, null, PdfRenderMode.ForPrint);
                                WriteBitmapAsEscPos(ms, bmp, width, height);
                            }
                        }
                    // Feed and cut come once, after the last page.
                    ms.Write(new byte[] { 0x1B, 0x64, 0x03 }, 0, 3);        // ESC d 3 — feed past the cutter
                    ms.Write(new byte[] { 0x1D, 0x56, 0x42, 0x00 }, 0, 4);  // GS V B 0 — partial cut
                    return ms.ToArray();
                }
            }
            catch { return null; }                  // rendering is best-effort — never break the print flow
            finally
            {
                // Renderer closes before its descriptor, and each close is guarded so one failure
                // doesn't skip the other.
                try { renderer?.Close(); } catch { }
                try { fd?.Close(); } catch { }
            }
        }

        /// <summary>
        /// ESC/POS raster: GS v 0 (filled pixels = 1), emitted in BandHeight-row chunks. Each band
        /// carries its own xL/xH/yL/yH.
        /// </summary>
        private static void WriteBitmapAsEscPos(MemoryStream output, Bitmap bitmap, int width, int height)
        {
            int rowBytes = width / 8;
            var pixels = new int[width * height];
            bitmap.GetPixels(pixels, 0, width, 0, 0, width, height);
            int trimmed = TrimmedHeight(pixels, width, height);
            if (trimmed <= 0) return;               // blank page
            for (int y0 = 0; y0 < trimmed; y0 += BandHeight)
            {
                // The final band may be shorter than BandHeight.
                int rows = Math.Min(BandHeight, trimmed - y0);
                output.WriteByte(0x1D); output.WriteByte(0x76); output.WriteByte(0x30); output.WriteByte(0x00);
                // xL/xH are the row width in bytes, not dots, little-endian.
                output.WriteByte((byte)(rowBytes & 0xFF)); output.WriteByte((byte)(rowBytes >> 8));
                // rows never exceeds BandHeight, so yH is always 0.
                output.WriteByte((byte)(rows & 0xFF)); output.WriteByte((byte)(rows >> 8));
                for (int y = 0; y < rows; y++)
                {
                    int rowStart = (y0 + y) * width;
                    for (int bx = 0; bx < rowBytes; bx++)
                    {
                        byte b = 0;
                        int px = bx * 8;
                        for (int bit = 0; bit < 8; bit++)
                        {
                            int c = pixels[rowStart + px + bit];
                            int r = (c >> 16) & 0xFF, gg = (c >> 8) & 0xFF, bl = c & 0xFF;
                            // Integer Rec. 601 luma, with weights summing to 1000, so pure white
                            // gives 255 and pure black gives 0. Alpha is ignored because the white
                            // fill leaves every pixel opaque. The leftmost pixel of each group of
                            // eight goes to the high bit.
                            if ((r * 299 + gg * 587 + bl * 114) / 1000 < Threshold) b |= (byte)(0x80 >> bit);
                        }
                        output.WriteByte(b);
                    }
                }
            }
        }

        /// <summary>Bottom edge of the last row carrying a sub-threshold pixel + TrailingPadRows; 0 = blank page.</summary>
        private static int TrimmedHeight(int[] pixels, int width, int height)
        {
            // Scans bottom-up, so the first dark pixel found marks the last printed row.
            for (int y = height - 1; y >= 0; y--)
            {
                int rowStart = y * width;
                for (int x = 0; x < width; x++)
                {
                    int c = pixels[rowStart + x];
                    int lum = ((c >> 16) & 0xFF) * 299 + ((c >> 8) & 0xFF) * 587 + (c & 0xFF) * 114;
                    // Clamped so padding never runs past the bitmap. Example: a last dark row at
                    // y=700 with height 745 gives 717.
                    if (lum / 1000 < Threshold) return Math.Min(height, y + 1 + TrailingPadRows);
                }
            }
            return 0;
        }
    }
}
