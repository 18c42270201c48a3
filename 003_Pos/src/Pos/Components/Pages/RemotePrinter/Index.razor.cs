/*
 * Lets the user pick which printer receives receipts, or clear that choice so receipts print
 * locally. On start it loads all hardware devices, keeps only printers, then preselects the device
 * the remote printer service already holds. Save looks up the selected id in the loaded list, so
 * it can only store a printer that is listed.
 */
using DBModel;
using DBModel.Enums;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ShareServices.ClientServices;
using System.Linq;
using Pos.Services;

namespace Pos.Components.Pages.RemotePrinter;

[Route("/remoteprinter")]
public partial class Index: ComponentBase
{
    [Inject]
    private IHardwareDeviceService hardwareDeviceService { get; set; }

    [Inject]
    private IRemotePrinterService remotePrinterService { get; set; }

    List<HardwareDeviceDTO> _devices = new();
    bool _loading = true;
    Guid? _selectedId;

    protected override async Task OnInitializedAsync()
    {
        await Reload();
        _selectedId = remotePrinterService.GetReceiptDevice()?.Id;
    }

    async Task Reload()
    {
        _loading = true;
        try
        {
            var all = await hardwareDeviceService.GetForLocationAsync(null);
            // A null result is treated as an empty list.
            _devices = (all ?? new List<HardwareDeviceDTO>())
                .Where(d => d.DeviceType == HardwareDeviceType.Printer).ToList();
        }
        catch
        {
            // Any load failure leaves the list empty, so Save can only warn.
            _devices = new List<HardwareDeviceDTO>();
        }
        _loading = false;
        StateHasChanged();
    }

    void Save()
    {
        // A null selection matches no device and leads to the warning.
        var picked = _devices.FirstOrDefault(d => d.Id == _selectedId);
        if (picked == null)
        {
            snackbar.Add("Select a printer first", Severity.Warning);
            return;
        }
        remotePrinterService.SetReceiptDevice(picked);
        snackbar.Add($"Receipts will print on '{picked.Name}' via HardWareHub", Severity.Success);
    }

    void ClearSelection()
    {
        remotePrinterService.Clear();
        _selectedId = null;
        snackbar.Add("Receipts will print on the local printer", Severity.Info);
    }
}
