// Stands in for Android.Graphics.Pdf (PdfRenderer, PdfRenderer.Page, PdfRenderMode) of .NET for Android (Mono.Android):
// pages are rendered by PDFium through the PDFtoImage package, as Android's own PdfRenderer renders them by PDFium.
using Android.OS;
using PDFtoImage;
using SkiaSharp;

namespace Android.Graphics.Pdf
{
    public class PdfRenderer : Java.Lang.Object
    {
        private readonly ParcelFileDescriptor input;
        private readonly byte[] document;
        private Page? currentPage;

        /// <summary>Reads the PDF behind the descriptor, which the renderer owns (and closes) from now on.</summary>
        public PdfRenderer(ParcelFileDescriptor input)
        {
            this.input = input;
            using var copy = new MemoryStream();
            input.Stream.Position = 0;
            input.Stream.CopyTo(copy);
            document = copy.ToArray();
            PageCount = Conversion.GetPageCount(document);
        }

        public int PageCount { get; }

        /// <summary>Opens page <paramref name="index"/>; only one page may be open at a time.</summary>
        public Page OpenPage(int index)
        {
            if (currentPage != null)
                throw new InvalidOperationException("Current page not closed");
            if (index < 0 || index >= PageCount)
                throw new ArgumentOutOfRangeException(nameof(index), "Invalid page index");
            var size = Conversion.GetPageSize(document, index);
            return currentPage = new Page(this, index, (int)size.Width, (int)size.Height);
        }

        public void Close()
        {
            currentPage?.Dispose();
            input.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
        }

        /// <summary>One page; its size is in points (1/72 inch).</summary>
        public sealed class Page : Java.Lang.Object
        {
            private readonly PdfRenderer renderer;

            internal Page(PdfRenderer renderer, int index, int width, int height)
            {
                this.renderer = renderer;
                Index = index;
                Width = width;
                Height = height;
            }

            internal int Index { get; }

            public int Width { get; }

            public int Height { get; }

            /// <summary>
            /// Renders the page scaled to the whole bitmap (the callers pass no clip and no transform), alpha-blended
            /// over the bitmap's contents: areas the page leaves unpainted keep what the bitmap held. Annotations are
            /// drawn; PDFium's print flag has no PDFtoImage option, so ForPrint renders as the page shows.
            /// </summary>
            public void Render(Bitmap destination, Rect? destClip, Matrix? transform, PdfRenderMode renderMode)
            {
                var target = destination.Native;
                var options = new RenderOptions(
                    Width: target.Width,
                    Height: target.Height,
                    WithAnnotations: true,
                    BackgroundColor: SKColors.Transparent);
                using var page = Conversion.ToImage(renderer.document, Index, options: options);
                using var canvas = new SKCanvas(target);
                canvas.DrawBitmap(page, 0, 0, SKSamplingOptions.Default);
                canvas.Flush();
            }

            protected override void Dispose(bool disposing)
            {
                if (renderer.currentPage == this) renderer.currentPage = null;
            }
        }
    }

    public enum PdfRenderMode
    {
        ForPrint = 2
    }
}
