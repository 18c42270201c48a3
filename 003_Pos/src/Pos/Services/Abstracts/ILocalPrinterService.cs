namespace Pos.Services;

/// <summary>
/// Local storage for the device default receipt printer.
/// Stores the printer DB id after the customer picks one from the loaded list.
/// </summary>
public interface ILocalPrinterService
{
    /// <summary>
    /// A null id means no default receipt printer has been picked.
    /// </summary>
    Guid? GetReceiptPrinterId();
    void SetReceiptPrinterId(Guid? printerId);
    void Clear();
}
