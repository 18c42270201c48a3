/*
 * Runs a dialog in which the user scans or types an order number into a text box; OnScanUpcProduct
 * looks that number up through the order service and keeps the match in selectedOrder. Lookup
 * failures show as snackbar errors, and the box is cleared after every attempt. Submit hands the
 * found order back to the dialog's caller. A repeating timer calls FocusScanBoxItem every two
 * seconds until Dispose stops it.
 */
using System.Security.Claims;
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ShareServices.ClientServices;
using System.Timers;
using Microsoft.Extensions.Configuration;

namespace Pos.Components.Components
{
    public partial class RecalInvoice : ComponentBase, IDisposable
    {

        [CascadingParameter] IMudDialogInstance MudDialog { get; set; } = default!;
        [Inject] IDialogService dialogService { get; set; }
        [Inject] IOrderService orderService { get; set; }
        [Inject] IJSRuntime jsRuntime { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] private ILanguageContainerService languageContainerService { get; set; }
        [Inject] private ISnackbar snackbar { get; set; }
        [Inject] private IConfiguration config { get; set; }

        private MudTextField<string> scanUpcInput;

        public OrderDTO selectedOrder { get; set; }

        public bool isLoading { get; set; } = false;

        private System.Timers.Timer scanUpcTimer;
        /// <summary>
        /// Holds the scanned text in Upc; set to null after each lookup so the next scan starts
        /// empty.
        /// </summary>
        private ScanCartModel cartDataModel { get; set; } = new();

        protected override async Task OnInitializedAsync()
        {
            // With AutoReset set, the timer keeps firing every 2000 ms on a thread-pool thread,
            // not the render thread.
            scanUpcTimer = new System.Timers.Timer(2000);
            scanUpcTimer.Elapsed += async (sender, args) => await FocusScanBoxItem();
            scanUpcTimer.AutoReset = true;
            scanUpcTimer.Enabled = true;
            await FetchData();
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task FetchData()
        {
            try
            {

            }
            finally
            {
                await InvokeAsync(StateHasChanged);
            }

        }

        private async Task FocusScanBoxItem()
        {
        }


        private async Task CleanScanBoxItem()
        {
            cartDataModel.Upc = null;
            await FocusScanBoxItem();
        }

        private async void OnScanUpcProduct()
        {
            // Null or empty input returns before any lookup or clearing.
            if (string.IsNullOrEmpty(cartDataModel.Upc))
                return;

            try
            {
                // A null result leaves selectedOrder null, so OnSubmit will not close the dialog.
                selectedOrder = await orderService.GetByNumberAsync(cartDataModel.Upc);
                if (selectedOrder == null)
                {
                    snackbar.Add("Order number not found", Severity.Error);
                }
            }
            catch (Exception ex)
            {
                // Reset on failure so an order from an earlier scan cannot be submitted by
                // mistake.
                selectedOrder = null;
                snackbar.Add(ex.Message, Severity.Error);
            }



            await CleanScanBoxItem();


            // InvokeAsync re-renders on the component's dispatcher, which matters when this runs
            // after an await.
            await InvokeAsync(StateHasChanged);
        }

        public async Task OnClearUpc()
        {
            await CleanScanBoxItem();
        }

        private void OnSubmit()
        {
            if (selectedOrder is not null)
                MudDialog.Close(DialogResult.Ok(selectedOrder));
        }

        private void OnCancel() =>MudDialog.Cancel();

        /// <summary>
        /// The null-conditional calls cover disposal before OnInitializedAsync has created the
        /// timer.
        /// </summary>
        public void Dispose()
        {
            scanUpcTimer?.Stop();
            scanUpcTimer?.Dispose();
        }
    }
}
