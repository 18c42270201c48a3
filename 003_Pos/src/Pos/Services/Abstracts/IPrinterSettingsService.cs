/*
 * Async CRUD and search for PrinterTB records, plus queries for the installed printer devices, the
 * receipt printer and the list of kitchen printers.
 */
using DBModel;
using DBModel.Models;
using HardwareShared;

namespace Pos.Services;

public interface IPrinterSettingsService
{
    Task<GenericModel<PrinterTB>> SearchAsync(GenericModel<PrinterTB> model);
    Task<PrinterTB> GetAsync(Guid id);
    Task<List<PrinterTB>> GetAllAsync();
    Task<PrinterTB> SaveAsync(PrinterTB data);
    Task<PrinterTB> DeleteAsync(Guid id);
    Task<PrinterTB> GetFirstAsync();
    Task<List<PrinterDeviceInfo>> GetInstalledPrinters();
    Task<PrinterTB> GetReceiptPrinterAsync();
    Task<List<PrinterTB>> GetKitchenPrintersAsync();
}
