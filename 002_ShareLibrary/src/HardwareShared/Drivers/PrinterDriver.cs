/*
 * Executes printer commands against one device. Raw ESC/POS bytes go straight to the transport.
 * Print jobs and PDF commands first become a PDF file, which the renderer rasterizes to ESC/POS
 * for a paper width before it is sent. A print job gets its file from the PDF generation service
 * according to its kind, while a PDF command supplies inline bytes or a URL. Both PDF paths end in
 * RenderAndSendAsync, which deletes the file afterwards.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using ShareServices.ClientServices;

namespace HardwareShared.Drivers;

public class PrinterDriver : IHardwareDeviceDriver
{
    private readonly IRawHardwareTransport transport;
    private readonly IEscPosRenderer renderer;
    private readonly IPdfGenerationService pdfService;

    public HardwareDeviceType DeviceType => HardwareDeviceType.Printer;

    public PrinterDriver(IRawHardwareTransport transport, IEscPosRenderer renderer, IPdfGenerationService pdfService)
    {
        this.transport = transport;
        this.renderer = renderer;
        this.pdfService = pdfService;
    }

    public async Task<HardwareResponseDTO> ExecuteAsync(HardwareDeviceDTO device, HardwareCommandDTO cmd)
    {
        var resp = new HardwareResponseDTO { CorrelationId = cmd.CorrelationId };

        try
        {
            switch (cmd.Action)
            {
                // Test and status checks report success without contacting the printer.
                case HardwareActionType.TestDevice:
                case HardwareActionType.GetDeviceStatus:
                    resp.Success = true;
                    return resp;

                // Uses the same drawer-open bytes as CashDrawerDriver, sent through this printer's
                // own path.
                case HardwareActionType.OpenDrawer:
                    resp.Success = await transport.SendAsync(device.ConnectionPath, EscPosCommands.DrawerOpen);
                    if (!resp.Success) resp.Error = "Drawer command failed";
                    return resp;

                case HardwareActionType.PrintRawEscPos:
                    // Null Print, null RawData and a zero-length array are all rejected before any
                    // connection is made; otherwise the bytes are sent unchanged.
                    if (cmd.Print?.RawData == null || cmd.Print.RawData.Length == 0)
                    {
                        resp.Error = "No raw data";
                        return resp;
                    }
                    resp.Success = await transport.SendAsync(device.ConnectionPath, cmd.Print.RawData);
                    if (!resp.Success) resp.Error = "Send failed";
                    return resp;

                case HardwareActionType.PrintJob:
                    return await PrintJobAsync(device, cmd, resp);

                case HardwareActionType.PrintPdf:
                    return await PrintPdfAsync(device, cmd, resp);

                default:
                    resp.Error = $"Unsupported action {cmd.Action} for printer";
                    return resp;
            }
        }
        catch (Exception ex)
        {
            // Any exception from the transport, renderer or PDF service lands here, so the caller
            // gets a response instead of a throw.
            resp.Success = false;
            resp.Error = ex.Message;
            return resp;
        }
    }

    /// <summary>
    /// Builds the PDF through the PDF generation service, then renders the
    /// resulting PDF into this device's paper width and sends it.
    /// </summary>
    private async Task<HardwareResponseDTO> PrintJobAsync(HardwareDeviceDTO device, HardwareCommandDTO cmd, HardwareResponseDTO resp)
    {
        // Every job kind needs a PrintJob; a missing one fails before any PDF is requested.
        var job = cmd.PrintJob;
        if (job == null) { resp.Error = "No print job"; return resp; }

        // Printer config the proxied C# services expect (paper width + VirtualPrinterId path).
        var printerProxy = new PrinterTB
        {
            PaperWidth = device.PaperWidthInch > 0 ? device.PaperWidthInch : 3.14m,
            PaperHeight = device.Config?.PaperHeightInch ?? 11m,
            VirtualPrinterId = job.VirtualPrinterId
        };

        // The width picked above (the device width, or 3.14 when the device reports zero or less)
        // is also the width used for rasterizing at the end.
        string? path;
        switch (job.Kind)
        {
            case PrintJobKind.Receipt:
                path = await pdfService.PrintOrderReceiptAsync(job.OrderId ?? Guid.Empty, printerProxy);
                break;
            case PrintJobKind.ReceiptNoTotals:
                path = await pdfService.PrintOrderReceiptNoTotalsAsync(job.OrderId ?? Guid.Empty, printerProxy);
                break;
            case PrintJobKind.SelectedLabels:
                path = await pdfService.PrintSelectedLabelsReceipt(job.OrderId ?? Guid.Empty, printerProxy);
                break;
            case PrintJobKind.KitchenProducts:
                path = await pdfService.PrintKitchenProducts(job.OrderId ?? Guid.Empty, printerProxy);
                break;
            case PrintJobKind.OrderNumber:
                path = await pdfService.PrintOrderNumber(job.OrderId ?? Guid.Empty, printerProxy);
                break;
            case PrintJobKind.ShiftMovement:
                // Shift reports are the only kind that needs ShiftModel; without it the job fails
                // before the PDF service is called.
                if (job.ShiftModel == null) { resp.Error = "No shift model"; return resp; }
                path = await ShiftPdf(job, printerProxy);
                break;
            case PrintJobKind.TestPage:
                path = await pdfService.PrintOrderReceiptTestAsync(printerProxy);
                break;
            default:
                resp.Error = $"Unsupported print job kind {job.Kind}";
                return resp;
        }

        // A null or empty path means the service produced no file. Its LastError text is surfaced
        // when it has one; for example, a blank LastError yields "Server PDF generation failed".
        if (string.IsNullOrEmpty(path))
        {
            resp.Error = string.IsNullOrWhiteSpace(pdfService.LastError) ? "Server PDF generation failed" : pdfService.LastError;
            return resp;
        }

        return await RenderAndSendAsync(device, path, printerProxy.PaperWidth, resp);
    }

    private Task<string?> ShiftPdf(HardwarePrintJob job, PrinterTB printerProxy)
    {
        // The caller has already checked ShiftModel for null. Assigning Printer changes the job's
        // own model object.
        var model = job.ShiftModel!;
        model.Printer = printerProxy; // carries the paper width into the shift PDF width calc
        // Only ShiftOpeningByEmployee produces the opening report; every other shift type produces
        // the closing report.
        return model.shiftEmployeeType == ShiftEmployeeType.ShiftOpeningByEmployee
            ? pdfService.PrintRptOpenShiftAsync(model)
            : pdfService.PrintRptCloseShiftAsync(model);
    }

    private async Task<HardwareResponseDTO> PrintPdfAsync(HardwareDeviceDTO device, HardwareCommandDTO cmd, HardwareResponseDTO resp)
    {
        // A positive width on the command wins; otherwise the device width is used as is, without
        // the 3.14 default that PrintJobAsync applies. Example: command 0 and device 2 give 2.
        var paperWidth = cmd.Print?.PaperWidthInch > 0 ? cmd.Print!.PaperWidthInch : device.PaperWidthInch;

        string pdfPath;
        // Inline bytes take precedence over a URL; when both are given, the URL is ignored.
        if (cmd.Print?.PdfBytes != null && cmd.Print.PdfBytes.Length > 0)
            pdfPath = await PdfDownloader.WriteTempAsync(cmd.Print.PdfBytes);
        else if (!string.IsNullOrWhiteSpace(cmd.Print?.PdfUrl))
            pdfPath = await PdfDownloader.DownloadAsync(cmd.Print!.PdfUrl!);
        else { resp.Error = "No PDF url or bytes"; return resp; }

        if (string.IsNullOrEmpty(pdfPath)) { resp.Error = "PDF not available"; return resp; }
        return await RenderAndSendAsync(device, pdfPath, paperWidth, resp);
    }

    /// <summary>Rasterizes a PDF and pushes it to this device.</summary>
    private async Task<HardwareResponseDTO> RenderAndSendAsync(HardwareDeviceDTO device, string pdfPath, decimal paperWidth, HardwareResponseDTO resp)
    {
        try
        {
            // A null result means this platform's renderer cannot rasterize PDFs, which is
            // reported as an error rather than thrown.
            var rasterized = await renderer.RenderPdfToEscPosAsync(pdfPath, paperWidth);
            if (rasterized == null)
            {
                resp.Error = "PDF rasterization not available on this platform (use Android hub or PrintRawEscPos)";
                return resp;
            }

            resp.Success = await transport.SendAsync(device.ConnectionPath, rasterized);
            if (!resp.Success) resp.Error = "Send failed";
            return resp;
        }
        finally
        {
            // Runs on success, failure and exception alike, so every PDF handed to this method,
            // whether written to a temp file or downloaded, is removed after one use.
            DeletePdf(pdfPath);
        }
    }

    private static void DeletePdf(string? pdfPath)
    {
        // Deletion errors are swallowed so that cleanup cannot replace the print result with an
        // exception.
        try { if (!string.IsNullOrEmpty(pdfPath) && File.Exists(pdfPath)) File.Delete(pdfPath); }
        catch { }
    }
}
