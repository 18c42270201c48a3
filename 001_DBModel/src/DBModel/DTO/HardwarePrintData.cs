namespace DBModel.DTO;

/// <summary>
/// What to print: a PDF (bytes or url) or raw ESC/POS data
/// </summary>
public class HardwarePrintData
{
    public byte[]? PdfBytes { get; set; }
    public string? PdfUrl { get; set; }
    public byte[]? RawData { get; set; }
    public decimal PaperWidthInch { get; set; }
}
