using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.Maui.Controls;
using System;
using System.Threading.Tasks;

namespace Pos.Services
{
    public interface IPrintDocumentsService
    {
        /// <summary>
        /// Raised when a print attempt fails.
        /// </summary>
        event Action<PrintResult>? PrintFailed;
        Task<PrintResult> PrintDocumentTestReceipt();
        Task<PrintResult> PrintDocumentTestReceipt(PrinterTB printerSettings);

        Task<PrintResult> PrintOrderReceipt(Guid orderId);
        Task<PrintResult> PrintOrderReceiptNoTotals(Guid orderId);
        Task<PrintResult> PrintSelectedLabelsReceipt(Guid orderId);
        /// <summary>
        /// Takes the order object rather than an id, so it prints the order as passed in.
        /// </summary>
        Task<PrintResult> PrintKitchenProducts(OrderDTO order);

        Task<PrintResult> PrintOrderNumber(Guid orderId);
        /// <summary>
        /// Open/close shift receipt.
        /// </summary>
        Task<PrintResult> PrintRptOpenCloseShiftAsync(RptEmployeeShiftRequest model);
        /// <summary>
        /// The receipt printer the POS will actually use right now.
        /// </summary>
        Task<DBModel.PrinterTB?> GetActiveReceiptPrinterAsync();
    }
}
