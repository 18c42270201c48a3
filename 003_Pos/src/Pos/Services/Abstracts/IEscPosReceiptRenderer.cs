/*
 * Converts a PDF receipt into ESC/POS bytes sized to a paper width in inches.
 */
namespace Pos.Services;

public interface IEscPosReceiptRenderer
{
    Task<byte[]> RenderPdfToEscPosAsync(string pdfPath, decimal paperWidthInch);
}
