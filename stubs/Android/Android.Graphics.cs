// Stands in for Android.Graphics (Bitmap, Canvas, Color, Rect, Matrix) of .NET for Android (Mono.Android):
// a Bitmap holds its pixels in a SkiaSharp SKBitmap, the library Android's own graphics are built on.
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        private Bitmap(SKBitmap native)
        {
            Native = native;
        }

        internal SKBitmap Native { get; }

        /// <summary>A mutable bitmap of the size, every pixel transparent black.</summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("width and height must be > 0");
            var native = new SKBitmap(new SKImageInfo(width, height, config.ColorType, SKAlphaType.Premul));
            native.Erase(SKColors.Transparent);
            return new Bitmap(native);
        }

        /// <summary>
        /// Copies the (x, y, width, height) area into <paramref name="pixels"/> as non-premultiplied ARGB ints,
        /// row r starting at offset + r * stride.
        /// </summary>
        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > Native.Width || y + height > Native.Height)
                throw new ArgumentException("area lies outside the bitmap");
            if (width == 0 || height == 0) return;
            // Little-endian BGRA bytes read as one int are 0xAARRGGBB, Android's color int.
            var info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
            using var area = new SKBitmap(info);
            using var source = Native.PeekPixels();
            if (!source.ReadPixels(info, area.GetPixels(), info.RowBytes, x, y))
                throw new ArgumentException("pixels could not be read");
            var read = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, int>(area.GetPixelSpan());
            for (var row = 0; row < height; row++)
                read.Slice(row * width, width).CopyTo(pixels.AsSpan(offset + row * stride, width));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Native.Dispose();
        }

        /// <summary>How a bitmap stores its pixels.</summary>
        public sealed class Config
        {
            private Config(SKColorType colorType)
            {
                ColorType = colorType;
            }

            internal SKColorType ColorType { get; }

            /// <summary>Four bytes a pixel: alpha, red, green, blue.</summary>
            public static Config Argb8888 { get; } = new(SKColorType.Bgra8888);
        }
    }

    /// <summary>Draws into a bitmap.</summary>
    public class Canvas : Java.Lang.Object
    {
        private readonly SKCanvas canvas;

        public Canvas(Bitmap bitmap)
        {
            canvas = new SKCanvas(bitmap.Native);
        }

        /// <summary>Fills the whole bitmap with the color, blended over what is there (SRC_OVER), as Android does.</summary>
        public void DrawColor(Color color)
        {
            canvas.DrawColor(color.ToSKColor(), SKBlendMode.SrcOver);
            canvas.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) canvas.Dispose();
        }
    }

    /// <summary>An ARGB color.</summary>
    public readonly struct Color
    {
        private readonly uint argb;

        private Color(uint argb)
        {
            this.argb = argb;
        }

        public static Color White => new(0xFFFFFFFF);

        internal SKColor ToSKColor() => new(argb);
    }

    /// <summary>A clip rectangle for PdfRenderer.Page.Render; the callers only pass null (the whole bitmap).</summary>
    public sealed class Rect : Java.Lang.Object
    {
        private Rect()
        {
        }
    }

    /// <summary>A page-to-bitmap transform for PdfRenderer.Page.Render; the callers only pass null (fit the bitmap).</summary>
    public sealed class Matrix : Java.Lang.Object
    {
        private Matrix()
        {
        }
    }
}
