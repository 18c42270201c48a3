/*
 * Declares the contract for printing receipts, kitchen tickets, labels and order numbers, and for
 * shift, sales and customer reports. Most calls return a string, and one receipt overload returns
 * a nullable Stream.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;
public interface IPdfGenerationService
{
    /// <summary>
    /// Both properties are get-only, so callers can read them but cannot set them through this
    /// interface.
    /// </summary>
    string? LastError { get; }
    List<Guid> LastKitchenClaimedItems { get; }
    Task<string> PrintOrderReceiptAsync(Guid id, PrinterTB printer);
    Task<string> PrintOrderReceiptNoTotalsAsync(Guid id, PrinterTB printer);
    Task<string> PrintOrderReceiptTestAsync(PrinterTB printer);
    /// <summary>
    /// This overload of PrintOrderReceiptAsync takes only an id and no printer, and it returns a
    /// nullable Stream instead of a string.
    /// </summary>
    Task<Stream?> PrintOrderReceiptAsync(Guid id);
    Task<string> PrintSelectedLabelsReceipt(Guid id, PrinterTB printer);
    Task<string> PrintKitchenProducts(Guid id, PrinterTB printer);
    Task<string> PrintOrderNumber(Guid id, PrinterTB printer);
    Task<string> CreatePrintRptCloseShiftAsync(RptDailySalesRequest model);
    Task<string> PrintRptCloseShiftAsync(RptEmployeeShiftRequest model);
    Task<string> PrintRptOpenShiftAsync(RptEmployeeShiftRequest model);

    Task<string> CreatePrintCustomersAsync(GenericModel<CustomerDTO> model);
    Task<string> DownloadRptAsync(string id);
}
