/*
 * Blazor page that lists printers in a server-paged MudTable, lets the user create, duplicate,
 * edit and delete them, and picks which printer prints this station's receipts. The table calls
 * ServerReloadData, which sends the shared paging model to the printer settings service and
 * replaces it with the response. The receipt choice is saved through the local printer service,
 * while a receipt device set on the remote hub takes precedence over it. LoadReceiptRouting
 * re-reads both after every change so the page shows what is actually stored.
 */
using DBModel;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Pos.Components.Components;
using Pos.Components.Layout;
using Pos.Services;
using System.Threading;

namespace Pos.Components.Pages.PrinterSettings
{
    [Layout(typeof(PosScreenLayout))]
    [Route("/printersettings")]
    public partial class Index : ComponentBase, IDisposable
    {
        /// <summary>
        /// Blazor assigns this reference only after the first render, so FetchData does nothing
        /// until then and the table loads itself.
        /// </summary>
        MudTable<PrinterTB>? tableData;
        [CascadingParameter]
        public PosScreenLayout? layout { get; set; }

        [Inject]
        private IPrinterSettingsService service { get; set; } = default!;

        // Impresora de recibos de ESTE equipo.
        [Inject]
        private ILocalPrinterService localPrinterService { get; set; } = default!;

        // Hub remoto configurado para los recibos.
        [Inject]
        private IRemotePrinterService remotePrinterService { get; set; } = default!;

        /// <summary>
        /// Carries the filter, paging and last results between searches; each successful search
        /// replaces it with the service's response.
        /// </summary>
        GenericModel<PrinterTB> model { get; set; } = new();
        private PrinterTB? editModel { get; set; }

        // Impresora de recibos seleccionada (local o en el hub) de este equipo
        // (<c>null</c> = la primera impresora disponible sera utilizada).
        private Guid? receiptPrinterId { get; set; }

        // Si la impresion remota esta activa, los recibos se imprimiran en el hub y no en
        // la impresora local seleccionada.
        private HardwareDeviceDTO? remoteReceiptDevice { get; set; }

        /// <summary>
        /// Marks a row only when a receipt printer id is stored and matches; when nothing is
        /// stored, no row is marked.
        /// </summary>
        private bool IsReceiptPrinter(PrinterTB? printer)
        {
            return printer is not null && receiptPrinterId is not null
                && printer.Id == receiptPrinterId.Value;
        }

        /// <summary>
        /// Both values are re-read from the services instead of being set locally, so the page
        /// matches what was actually saved.
        /// </summary>
        private void LoadReceiptRouting()
        {
            receiptPrinterId = localPrinterService?.GetReceiptPrinterId();
            remoteReceiptDevice = remotePrinterService?.GetReceiptDevice();
        }

        private async Task OnSetReceiptPrinter(PrinterTB? data)
        {
            if (data is null) return;
            // Rows linked to a virtual printer are rejected before anything is saved.
            if (data.VirtualPrinterId is not null)
            {
                snackbar.Add("A kitchen (virtual) printer cannot be the receipt printer.", Severity.Warning);
                return;
            }
            localPrinterService.SetReceiptPrinterId(data.Id);
            // The hub check below uses the device that was just reloaded, not a stale value.
            LoadReceiptRouting();
            if (remoteReceiptDevice is not null)
            {
                // El hub tiene la impresora remota marcada para imprimir recibos, por lo
                // que los ajustes locales quedan sobreescritos en la practica.
                snackbar.Add($"'{data.Name}' saved, but receipts are still routed to the hub device '{remoteReceiptDevice.Name}'.", Severity.Warning);
            }
            else
            {
                snackbar.Add($"Receipts for this station will print on '{data.Name}'.", Severity.Success);
            }
            // InvokeAsync runs the re-render on the renderer's synchronization context.
            await InvokeAsync(StateHasChanged);
        }

        private async Task OnClearReceiptPrinter()
        {
            localPrinterService.Clear();
            // After Clear, receiptPrinterId shows whatever the local service now reports.
            LoadReceiptRouting();
            snackbar.Add("Receipt printer cleared: the first available printer will be used.", Severity.Info);
            await InvokeAsync(StateHasChanged);
        }

        protected override async Task OnInitializedAsync()
        {
            LoadReceiptRouting();
            await FetchData();
            await layout?.OpenDrawer(false);
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        protected async Task FetchData()
        {
            if (tableData is not null)
                await tableData.ReloadServerData();
        }

        #region table

        /// <summary>
        /// Table paging is copied into the request, for example PageSize 10 and Page 2 become
        /// PagAmt 10 and PagIdx 2. Data is reset to an empty PrinterTB before searching.
        /// </summary>
        async Task<TableData<PrinterTB>> ServerReloadData(TableState state, CancellationToken token)
        {
            model.Reload = false;
            model.ErrorMsg = null;
            model.Data = new PrinterTB();
            model.PagAmt = state.PageSize;
            model.PagIdx = state.Page;
            var resp = await service.SearchAsync(model);
            if (resp is not null)
            {
                model = resp;
                return new TableData<PrinterTB>() { TotalItems = model.Total, Items = model.Ldata };
            }
            // A null response keeps the previous model, so the table shows the totals and rows it
            // already had.
            return new TableData<PrinterTB>() { TotalItems = model?.Total ?? 0, Items = model?.Ldata };
        }

        protected async Task OnFilter()
        {
            // Going back to the first page keeps a narrower filter from leaving the table on a
            // page beyond the new total.
            model.PagIdx = 0;
            await FetchData();
        }
        async Task Reset()
        {
            // Clears the filter, and OnFilter then reloads from the first page.
            model.Filter = null;
            model.PagIdx = 0;
            await OnFilter();
        }
        async Task Refresh()
        {
            await FetchData();
        }
        private async Task ExportExcel()
        {
            layout!.ShowHideLoading();
            try
            {
            }
            finally
            {
                layout!.ShowHideLoading();
            }
        }

        private async Task OnDuplicate(PrinterTB model)
        {
            if (model is not null)
            {
                // A deep clone keeps edits to the copy from changing the row shown in the table.
                var copy = ShareLibrary.Helper.DeepClone(model);
                // The copy gets Guid.Empty so it does not keep the source printer's id.
                copy.Id = Guid.Empty;
                await OnEdit(copy);
            }
        }
        private async Task OnEdit(PrinterTB? data)
        {
            // A null argument opens the editor on a new, empty PrinterTB.
            editModel = data is null ? new PrinterTB() : data;
        }

        private async void OnSubmit(PrinterTB data)
        {
            // Clearing editModel ends editing, then the table reloads to show the saved changes.
            editModel = null;
            await FetchData();
        }

        [Inject]
        private IDialogService DialogService { get; set; } = default!;
        private async Task OnDelete(PrinterTB data)
        {
            var parameters = new DialogParameters<ConfirmationDialog>();
            parameters.Add(x => x.ContentText, languageContainerService.Keys["AreYouSureToDeleteItem"]);
            parameters.Add(x => x.ButtonText, languageContainerService.Keys["Confirm"]);
            parameters.Add(x => x.Color, Color.Error);
            var options = new DialogOptions()
                {
                    CloseButton = true,
                    MaxWidth = MaxWidth.Small,
                };
            var result = await (await DialogService.ShowAsync<ConfirmationDialog>(languageContainerService.Keys["DeleteConfirmation"], parameters, options)).Result;

            // Data is deleted only when the dialog returns a result that was not cancelled. A null
            // result or a closed dialog leaves the data unchanged.
            if (result?.Canceled == false)
            {
                await DeleteData(data);
            }
        }

        private async Task DeleteData(PrinterTB data)
        {
            var resp = await service.DeleteAsync(data.Id);
            // A non-null response means the delete succeeded. On failure an error is shown and the
            // table is not reloaded.
            if (resp is not null)
            {
                snackbar.Add(languageContainerService.Keys["DataDeleteSuccessfully"], Severity.Success);
                await FetchData();
            }
            else
                snackbar.Add(languageContainerService.Keys["OperationError"], Severity.Error);
        }
        #endregion

        public void Dispose()
        {
        }
    }
}
