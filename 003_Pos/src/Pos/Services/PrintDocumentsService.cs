/*
 * Sends receipts, labels, order numbers, shift reports and kitchen tickets to a printer by one of
 * two routes. If a hub device is selected and the hub connection is up, the hardware command
 * service runs the job on the hub. Otherwise the receipt or kitchen printer is looked up, the PDF
 * service writes a document for it, and that document is rendered to ESC/POS and sent as raw
 * bytes. Each public method catches exceptions and returns a PrintResult. Failed results go
 * through Report, which logs them and raises PrintFailed.
 */
using ShareServices.ClientServices;
using System.Threading.Tasks;
using DBModel;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using Pos.Helper;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;

namespace Pos.Services;

public class PrintDocumentsService : IPrintDocumentsService
{
    /// <summary>
    /// Chosen by DescribeMissingPrinter when the station has no pinned receipt printer id.
    /// </summary>
    private const string NoPrinterConfigured = "No receipt printer is configured for this station.";
    /// <summary>
    /// Chosen when a pinned id exists but GetReceiptPrinterAsync found no active printer with it,
    /// because that lookup does not fall back to another printer.
    /// </summary>
    private const string PinnedPrinterMissing = "The receipt printer selected for this station is no longer available. Select another one in Printer Settings.";

    private readonly IPdfGenerationService pdfGenerationService;
    private readonly IPrinterSettingsService printerSettingsService;
    private readonly IRawPrinterTransport rawTransport;
    private readonly IEscPosReceiptRenderer escPosRenderer;
    private readonly IRemotePrinterService remotePrinterService;
    private readonly ILocalPrinterService localPrinterService;
    private readonly IHardwareCommandService hardwareCommandService;
    private readonly ISignalRNotificationsService signalRNotificationsService;
    private readonly IOrderService orderService;

    /// <summary>
    /// Raised by Report for each failed result. Exceptions thrown by handlers are swallowed, so a
    /// subscriber cannot turn a print result into an exception.
    /// </summary>
    public event Action<PrintResult> PrintFailed;

    public PrintDocumentsService(IPdfGenerationService pdfGenerationService, IPrinterSettingsService printerSettingsService,
        IRawPrinterTransport rawTransport, IEscPosReceiptRenderer escPosRenderer,
        IRemotePrinterService remotePrinterService, ILocalPrinterService localPrinterService,
        IHardwareCommandService hardwareCommandService, ISignalRNotificationsService signalRNotificationsService,
        IOrderService orderService)
    {
        this.orderService = orderService;
        this.pdfGenerationService = pdfGenerationService;
        this.printerSettingsService = printerSettingsService;
        this.rawTransport = rawTransport;
        this.escPosRenderer = escPosRenderer;
        this.remotePrinterService = remotePrinterService;
        this.localPrinterService = localPrinterService;
        this.hardwareCommandService = hardwareCommandService;
        this.signalRNotificationsService = signalRNotificationsService;
    }

    /// <summary>
    /// The hub-backed receipt printer, or null when this station prints locally — either because
    /// none is selected, or because the hub connection is not currently connected.
    /// </summary>
    private HardwareDeviceDTO GetRemoteReceiptDevice()
    {
        // A missing remote printer service counts the same as no hub device selected, so the local
        // path is used.
        var device = remotePrinterService?.GetReceiptDevice();
        if (device == null)
            return null;

        // A null service, null connection or null state all fail the Connected check. The warning
        // then reads "unavailable" instead of a state name.
        var state = signalRNotificationsService?.HubConnection?.State;
        if (state != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
        {
            PosLog.Warn($"Remote hub printer '{device.Name}' selected but hub is {state?.ToString() ?? "unavailable"}; falling back to the local printer.");
            return null;
        }

        return device;
    }

    private Task<PrinterTB> ResolveReceiptPrinterAsync()
        => printerSettingsService.GetReceiptPrinterAsync();

    // Local printing only: a hub-backed printer goes through the hardware command service instead.
    private Task<List<PrinterTB>> ResolveKitchenPrintersAsync()
        => printerSettingsService.GetKitchenPrintersAsync();

    /// <summary>
    /// Any lookup exception is logged and turned into null, so callers cannot tell a failed lookup
    /// from a station with no receipt printer.
    /// </summary>
    public async Task<PrinterTB> GetActiveReceiptPrinterAsync()
    {
        try { return await ResolveReceiptPrinterAsync(); }
        catch (Exception ex) { PosLog.Warn("GetActiveReceiptPrinterAsync", ex); return null; }
    }

    private string DescribeMissingPrinter()
        => localPrinterService?.GetReceiptPrinterId() is not null
            ? PinnedPrinterMissing
            : NoPrinterConfigured;

    /// <summary>
    /// Returns the same instance it was given. A null result does not match the pattern, so it
    /// passes through without being logged or raising the event.
    /// </summary>
    private PrintResult Report(PrintResult result)
    {
        if (result is { Success: false })
        {
            PosLog.Warn($"Print failed: {result.Error}");
            try { PrintFailed?.Invoke(result); } catch { }
        }
        return result;
    }

    /// <summary>
    /// A null response or a false Success is a failure. A blank hub error is replaced by a fixed
    /// message, so the Error text is never empty.
    /// </summary>
    private static PrintResult FromHardware(HardwareResponseDTO response)
        => response?.Success == true
            ? PrintResult.Ok()
            : PrintResult.Fail(string.IsNullOrWhiteSpace(response?.Error) ? "The hub printer did not respond." : response.Error);

    /// <summary>
    /// Renders a server-built PDF to ESC/POS and pushes it to the given printer.
    /// </summary>
    private async Task<PrintResult> PrintPdfAsync(PrinterTB printer, string filePath)
    {
        // The printer is checked before the file path, so a station with no printer reports the
        // printer message even when no document was produced.
        if (printer == null)
            return PrintResult.Fail(DescribeMissingPrinter());
        if (string.IsNullOrEmpty(filePath))
            return PrintResult.Fail("The server did not return a document to print.");

        try
        {
            // The printer's paper width is passed in, so the ESC/POS output is rendered for that
            // roll width.
            var escPos = await escPosRenderer.RenderPdfToEscPosAsync(filePath, printer.PaperWidth);
            if (escPos == null || escPos.Length == 0)
                return PrintResult.Fail("The document could not be rendered for the thermal printer.");

            // The transport only returns a bool, so a false result becomes a generic unreachable
            // message that names the printer.
            return PrintResult.From(await rawTransport.SendAsync(printer, escPos), $"'{printer.Name}' could not be reached.");
        }
        catch (Exception ex)
        {
            // Exceptions from rendering or sending become a failure prefixed with the printer
            // name. This method does not call Report; its callers do.
            return PrintResult.Fail($"'{printer.Name}': {ex.Message}");
        }
    }

    /// <summary>
    /// The printer is resolved first, so the generator gets the printer to lay out for, and
    /// generation is skipped when there is none. The resolved printer is already filtered to
    /// active, non-kitchen printers.
    /// </summary>
    private async Task<PrintResult> PrintLocalAsync(Func<PrinterTB, Task<string>> generatePdf)
    {
        var settings = await ResolveReceiptPrinterAsync();
        if (settings == null)
            return PrintResult.Fail(DescribeMissingPrinter());

        var filePath = await generatePdf(settings);
        return await PrintPdfAsync(settings, filePath);
    }

    public async Task<PrintResult> PrintDocumentTestReceipt()
    {
        try
        {
            // A connected hub device takes priority over any local printer, and its result is
            // reported directly.
            if (GetRemoteReceiptDevice() is { } device)
            {
                // The hub builds and prints the document itself.
                var result = await hardwareCommandService.PrintReceiptTestJobAsync(device);
                return Report(FromHardware(result));
            }

            // This delegates to the overload, which already reports, so the result is returned
            // here without a second Report call.
            var settings = await ResolveReceiptPrinterAsync();
            return await PrintDocumentTestReceipt(settings);
        }
        catch (Exception ex) { return Report(PrintResult.Fail(ex.Message)); }
    }

    /// <summary>
    /// This overload accepts any printer from its caller, not only the filtered receipt printer, so
    /// it checks Disabled itself.
    /// </summary>
    public async Task<PrintResult> PrintDocumentTestReceipt(PrinterTB printerSettings)
    {
        try
        {
            if (printerSettings == null)
                return Report(PrintResult.Fail(DescribeMissingPrinter()));
            if (printerSettings.Disabled)
                return Report(PrintResult.Fail($"'{printerSettings.Name}' is disabled."));

            var filePath = await pdfGenerationService.PrintOrderReceiptTestAsync(printerSettings);
            var result = await PrintPdfAsync(printerSettings, filePath);
            return Report(result);
        }
        catch (Exception ex) { return Report(PrintResult.Fail(ex.Message)); }
    }

    public async Task<PrintResult> PrintOrderReceipt(Guid orderId)
    {
        try
        {
            if (GetRemoteReceiptDevice() is { } device)
            {
                // Runs on the hub, which is given the order by id.
                var result = await hardwareCommandService.PrintOrderReceiptJobAsync(device, orderId);
                return Report(FromHardware(result));
            }

            // PrintLocalAsync does not report, so wrapping it here reports each local failure
            // exactly once.
            return Report(await PrintLocalAsync(p => pdfGenerationService.PrintOrderReceiptAsync(orderId, p)));
        }
        catch (Exception ex) { return Report(PrintResult.Fail(ex.Message)); }
    }

    public async Task<PrintResult> PrintOrderReceiptNoTotals(Guid orderId)
    {
        try
        {
            if (GetRemoteReceiptDevice() is { } device)
            {
                var result = await hardwareCommandService.PrintOrderReceiptNoTotalsJobAsync(device, orderId);
                return Report(FromHardware(result));
            }

            return Report(await PrintLocalAsync(p => pdfGenerationService.PrintOrderReceiptNoTotalsAsync(orderId, p)));
        }
        catch (Exception ex) { return Report(PrintResult.Fail(ex.Message)); }
    }

    public async Task<PrintResult> PrintSelectedLabelsReceipt(Guid orderId)
    {
        try
        {
            if (GetRemoteReceiptDevice() is { } device)
            {
                var result = await hardwareCommandService.PrintSelectedLabelsJobAsync(device, orderId);
                return Report(FromHardware(result));
            }

            return Report(await PrintLocalAsync(p => pdfGenerationService.PrintSelectedLabelsReceipt(orderId, p)));
        }
        catch (Exception ex) { return Report(PrintResult.Fail(ex.Message)); }
    }

    public async Task<PrintResult> PrintKitchenProducts(OrderDTO order)
    {
        try
        {
            // Items without a virtual printer are dropped, and the rest get one print per virtual
            // printer. For example, items A(v1), B(v1), C(v2) and D(null) give two groups: v1 with
            // A and B, and v2 with C.
            var groups = order?.Items
                            ?.Where(x => x.VirtualPrinterId is not null)
                            .GroupBy(x => x.VirtualPrinterId)
                            .ToList() ?? new List<IGrouping<Guid?, OrderItemDTO>>();
            // When no item is routed to a kitchen, the method succeeds without printing or
            // reporting anything.
            if (groups.Count == 0)
                return PrintResult.Ok();

            // Remote/hub stations cannot bind a USB/LAN printer in this app process. Ask the hub to
            // resolve the same receipt-style PDF by order and the item's virtual-printer route.
            if (GetRemoteReceiptDevice() is { } remote)
            {
                var errors = new List<string>();
                foreach (var group in groups)
                {
                    // One hub job is sent per group, identified by the order id and the virtual
                    // printer id. A failed group does not stop the remaining groups.
                    var result = await hardwareCommandService.PrintKitchenProductsJobAsync(remote, order.Id, group.Key);
                    if (result?.Success != true)
                        errors.Add(FromHardware(result!).Error);
                }
                // Distinct collapses repeated messages. Two groups that both fail with "The hub
                // printer did not respond." produce that text once.
                return Report(errors.Count == 0 ? PrintResult.Ok() : PrintResult.Fail(string.Join(" | ", errors.Distinct())));
            }

            // Only active printers that are mapped to a virtual printer are candidates, ordered by
            // name and then id.
            var printers = await ResolveKitchenPrintersAsync();
            if (printers.Count == 0)
                return Report(PrintResult.Fail("No kitchen printer is configured for this station."));

            var failures = new List<string>();
            foreach (var items in groups)
            {
                // When several printers map to the same virtual printer, the first in name order
                // takes the group.
                var printer = printers.FirstOrDefault(p => p.VirtualPrinterId == items.Key);
                if (printer == null)
                {
                    failures.Add($"No printer mapped to virtual printer {items.Key}.");
                    continue;
                }

                var filePath = await pdfGenerationService.PrintKitchenProducts(order.Id, printer);
                // An empty path skips the group silently: it is not counted as a failure and
                // nothing is released.
                if (string.IsNullOrEmpty(filePath))
                    continue;

                // Snapshot which claims THIS print took BEFORE the send: the shared service field
                // belongs to whichever call finished last, so reading it after an await is racy.
                var claimed = pdfGenerationService.LastKitchenClaimedItems?.ToList();

                // Claimed items are released only when the send fails. Successful prints keep
                // their claims.
                var result = await PrintPdfAsync(printer, filePath);
                if (!result.Success)
                {
                    failures.Add(result.Error);
                    // Printer error / busy / offline: give the items back to the queue rather
                    // than leaving them permanently claimed but never printed.
                    if (claimed?.Count > 0)
                        await orderService.ReleaseKitchenPrintAsync(claimed);
                }
            }

            // Groups that printed stay printed even when the overall result is a failure.
            return Report(failures.Count == 0 ? PrintResult.Ok() : PrintResult.Fail(string.Join(" | ", failures.Distinct())));
        }
        catch (Exception ex) { return Report(PrintResult.Fail(ex.Message)); }
    }

    public async Task<PrintResult> PrintOrderNumber(Guid orderId)
    {
        try
        {
            if (GetRemoteReceiptDevice() is { } device)
            {
                var result = await hardwareCommandService.PrintOrderNumberJobAsync(device, orderId);
                return Report(FromHardware(result));
            }

            return Report(await PrintLocalAsync(p => pdfGenerationService.PrintOrderNumber(orderId, p)));
        }
        catch (Exception ex) { return Report(PrintResult.Fail(ex.Message)); }
    }

    public async Task<PrintResult> PrintRptOpenCloseShiftAsync(RptEmployeeShiftRequest model)
    {
        try
        {
            if (GetRemoteReceiptDevice() is { } device)
            {
                var result = await hardwareCommandService.PrintShiftReportJobAsync(device, model);
                return Report(FromHardware(result));
            }

            return Report(await PrintLocalAsync(p =>
            {
                // This sets the resolved printer on the caller's model object. PointOfSale shift
                // types get the open-shift report, and every other type gets the close-shift
                // report.
                model.Printer = p;
                return model.shiftEmployeeType != ShiftEmployeeType.PointOfSale
                    ? pdfGenerationService.PrintRptCloseShiftAsync(model)
                    : pdfGenerationService.PrintRptOpenShiftAsync(model);
            }));
        }
        catch (Exception ex) { return Report(PrintResult.Fail(ex.Message)); }
    }

    private static readonly TimeSpan PrintTimeout = TimeSpan.FromSeconds(30);
}
