using HardwareShared;

namespace Pos.Services
{
	/// <summary>
	/// Thin adapter that forwards to the injected IEscPosRenderer. Paper width is in inches.
	/// </summary>
	public class EscPosReceiptRenderer : IEscPosReceiptRenderer
	{
		private readonly IEscPosRenderer renderer;
		public EscPosReceiptRenderer(IEscPosRenderer renderer)
		{
			this.renderer = renderer;
		}
		public Task<byte[]> RenderPdfToEscPosAsync(string pdfPath, decimal paperWidthInch)
		{
			return renderer.RenderPdfToEscPosAsync(pdfPath, paperWidthInch);
		}

	}
}
