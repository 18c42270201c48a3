/*
 * Stores printer records through the data access service and provides a paged, filtered search. It
 * splits active printers into receipt printers, which have no virtual printer, and kitchen
 * printers, which have one. The receipt choice honours a printer id pinned for this station, and
 * installed devices are listed through hardware discovery.
 */
using DBModel;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using DBModel.Models;
using HardwareShared;
using Microsoft.EntityFrameworkCore;

namespace Pos.Services;

public class PrinterSettingsService : IPrinterSettingsService
{
    private readonly IDalService dalService;
    private readonly ILocalPrinterService localPrinterService;
    public PrinterSettingsService(IDalService dalService, ILocalPrinterService localPrinterService)
    {
        this.dalService = dalService;
        this.localPrinterService = localPrinterService;
    }
    private readonly JsonSerializerOptions _options = new()
    {
        PropertyNameCaseInsensitive = true,
    };

    public async Task<GenericModel<PrinterTB>> SearchAsync(GenericModel<PrinterTB> model)
    {
        try
        {
            // The model is cleared first, so a query exception leaves null or zero here rather
            // than values left over from an earlier search.
            model.Ldata = null;
            model.Total = 0;

            // Paging skips PagIdx × PagAmt rows. For example, PagIdx 2 with PagAmt 20 skips 40
            // rows and returns rows 41–60 in name order.
            model.Ldata = dalService.DBContext.Set<PrinterTB>()
                            .Where(data => 
                                    data.Deleted == false  &&
                                    (String.IsNullOrEmpty(model.Filter) || data.Name.Contains(model.Filter)) &&
                                    (model.FromDate == null || data.CreatedDate >= model.FromDate) &&
                                    (model.ToDate == null || data.CreatedDate <= model.ToDate)
                            )
                            .OrderBy(data => data.Name)
                            .Skip(model.PagIdx * model.PagAmt)
                            .Take(model.PagAmt).ToList();

            // The count uses the same filter as the page query but no paging, so it gives the
            // total number of matches across all pages.
            model.Total = dalService.DBContext.Set<PrinterTB>()
                            .Where(data => 
                                    data.Deleted == false &&
                                    (String.IsNullOrEmpty(model.Filter) || data.Name.Contains(model.Filter)) &&
                                    (model.FromDate == null || data.CreatedDate >= model.FromDate) &&
                                    (model.ToDate == null || data.CreatedDate <= model.ToDate)
                            ).Count();
        }
        catch (Exception ex) { }
        return model; 
    }

    public async Task<PrinterTB> GetAsync(Guid id)
        => dalService.Get<PrinterTB>(id);

    public async Task<List<PrinterTB>> GetAllAsync()
        => dalService.GetAll<PrinterTB>();

    public async Task<PrinterTB> SaveAsync(PrinterTB data)
        => dalService.Save<PrinterTB>(data);

    public async Task<PrinterTB> DeleteAsync(Guid id)
        => dalService.Delete<PrinterTB>(id);

    public async Task<PrinterTB> GetFirstAsync()
        =>  dalService.First<PrinterTB>();

    /// <summary>
    /// The printer a station uses for receipts and labels.
    ///
    /// Only active printers without a virtual (kitchen) printer qualify. When the station has a
    /// pinned printer, that one is returned (or null if it is no longer among them); otherwise
    /// the first of them by name.
    /// </summary>
    public async Task<PrinterTB> GetReceiptPrinterAsync()
    {
        // A null list is treated as empty. Ordering by id after name keeps the choice stable when
        // two printers share a name.
        var all = (await GetAllAsync()
            ?? new List<PrinterTB>())
            .Where(p => p is not null
                        && !p.VirtualPrinterId.HasValue
                        && !p.Disabled
                        && !p.Deleted)
            .OrderBy(p => p.Name)
            .ThenBy(p => p.Id)
            .ToList();

        var pinned = localPrinterService?.GetReceiptPrinterId();
        // A pinned id never falls back to another printer. If the pinned printer is not active,
        // the result is null.
        if (pinned is not null)
            return all.FirstOrDefault(p => p.Id == pinned.Value);

        return all.FirstOrDefault();
    }

    // Active printers that are mapped to a virtual (kitchen) printer.
    public async Task<List<PrinterTB>> GetKitchenPrintersAsync()
        => (await GetAllAsync() ?? new List<PrinterTB>())
            .Where(p => p is not null
                        && p.VirtualPrinterId.HasValue
                        && !p.Disabled
                        && !p.Deleted)
            .OrderBy(p => p.Name)
            .ThenBy(p => p.Id)
            .ToList();

    public async Task<List<PrinterDeviceInfo>> GetInstalledPrinters()
    {
        // Any discovery failure returns null, not an empty list, so callers must handle null.
        try { return await HardwareDiscovery.GetInstalledDevicesAsync(); } catch { return null; }
    }
}
