/*
 * Blazor page for a single order. It loads the order whose Guid comes from the route and sends the
 * user back to the POS screen when nothing is found. While an order is in preparation, the user
 * can toggle each item's readiness. From the page the user can print a receipt or labels, advance
 * the order through the process service, or close back to the POS tab that matches its status.
 * Both print paths report failures through one shared dialog helper. The cascading layout's
 * loading overlay wraps the flow-advance call.
 */
using Pos.Components.Components;
using DBModel;
using DBModel.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using ShareServices.ClientServices;
using Pos.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Pos.Components.Pages.OrderDetail
{
    [Layout(typeof(Layout.MainLayout))]
    [Route("/orderdetail/{id}")]
    public partial class Index : ComponentBase, IDisposable
    {

        /// <summary>
        /// Cascading layout whose ShowHideLoading is called once before and once after the
        /// order-flow request, turning the overlay on and then off.
        /// </summary>
        [CascadingParameter]
        public Layout.BlankLayout layout { get; set; }

        /// <summary>
        /// Route value that must parse as a Guid; a malformed value throws inside FetchData's try,
        /// which leaves the catch to run and then re-renders.
        /// </summary>
        [Parameter]
        public string id { get; set; }

        [Inject] IDialogService dialogService { get; set; }
        [Inject] IOrderService orderService { get; set; }
        [Inject] IEventNotificationSettingsService eventNotificationSettingsService { get; set; }
        [Inject] IJSRuntime jsRuntime { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AKSoftware.Localization.MultiLanguages.ILanguageContainerService languageContainerService { get; set; }
        [Inject] ISnackbar snackbar { get; set; }
        [Inject] Microsoft.Extensions.Configuration.IConfiguration config { get; set; }
        [Inject] Pos.Services.IPrintDocumentsService printDocumentsService { get; set; }
        [Inject] Pos.Services.IOrderProcessService orderProcessService { get; set; }
        /// <summary>
        /// Current order shown on the page. FetchData, the saved copy in PrintLabels and the result
        /// of ContinueOrderFlow each replace it, while OnSelectItem changes its items in place.
        /// </summary>
        public OrderDTO orderData { get; set; }
        /// <summary>
        /// Taken from the Uber delivery response; it stays null when either the Uber model or the
        /// create-delivery response is absent.
        /// </summary>
        public string tracking_url { get; set; }

        /// <summary>
        /// Runs on every parameter change, so navigating to another order id reloads the data for
        /// that order.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            FetchData();
            base.OnParametersSet();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {

        }
        /// <summary>
        /// Loads only when id is non-empty, so an empty id leaves the previous orderData in place.
        /// The finally block always queues a re-render through InvokeAsync, which runs it on the
        /// renderer's context.
        /// </summary>
        private async Task FetchData()
        {
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    this.orderData =await orderService.GetAsync(Guid.Parse(id));
                }
                if (this.orderData == null)
                {
                    // Relative navigation without forceLoad, so the POS screen opens inside the
                    // running app.
                    this.navigationManager.NavigateTo("./posscreen", forceLoad: false);
                }
                tracking_url = this.orderData.UberModel?.CreateDeliveryResponse?.tracking_url ?? null;
                
            }
            catch (Exception)
            {
            }
            finally
            {
                await InvokeAsync(() => StateHasChanged());
            }
        }

        private async Task PrintOrder()
        {
            try
            {
                if(orderData == null)
                    return;

                PrintResult result;
                // Compares underlying enum values. An order in InPreparation, or with any lower
                // value, gets the receipt without totals, and any later status gets the full
                // receipt.
                if ((int)orderData.Status <= (int) OrderStatus.InPreparation)
                {
                    result = await this.printDocumentsService.PrintOrderReceiptNoTotals(orderData.Id);
                }
                else
                {
                    result = await this.printDocumentsService.PrintOrderReceipt(orderData.Id);
                }

                await ShowPrintErrorAsync(result);
            }
            catch (Exception)
            {
                // Passing null makes the helper fall back to the generic "could not be printed"
                // message.
                await ShowPrintErrorAsync(null);
            }
        }

        /// <summary>
        /// Returns at once on success. A null result or Success false shows an error InfoDialog
        /// with the result's Error text or the fallback text, and the method awaits the dialog's
        /// close so callers resume only after the user dismisses it.
        /// </summary>
        private async Task ShowPrintErrorAsync(PrintResult? result)
        {
            if (result?.Success == true)
                return;

            // If result is null or Success is false, show the dialog
            var parameters = new DialogParameters<Components.InfoDialog> 
            {
                {
                    x => x.ContentText,
                    result?.Error ?? "The document could not be printed."
                },
                {
                    x => x.ButtonText,
                    languageContainerService.Keys["Accept"]
                },
                { x => x.Color, Color.Error },
            };
            var options = new DialogOptions()
            {
                CloseButton = true,
                MaxWidth = MaxWidth.Large,
                FullWidth = true,
                BackdropClick = false
            };
            var dialog = await dialogService.ShowAsync<Components.InfoDialog>(languageContainerService.Keys["Error"], parameters, options);
            var result2 = await dialog.Result;
        }

        private async Task PrintLabels()
        {
            try
            {
                // Built up front, but used only in the branch where no item is ready.
                var parameters = new DialogParameters<Components.InfoDialog>
                {
                { x => x.ContentText, "Please select an item before continuing" },
                { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                { x => x.Color, Color.Error },
                };
                if (this.orderData != null)
                {
                    // All returns true for an empty list, so an order with zero items also gets
                    // the warning. A null Items list makes the comparison false and falls through
                    // to printing.
                    if (this.orderData?.Items?.All(x => x.Ready != true) == true) // none of the items is ready
                    {
                        var options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Large, FullWidth = true, BackdropClick = false };
                        var dialog = await dialogService.ShowAsync<Components.InfoDialog>(languageContainerService.Keys["Confirmation"], parameters, options);
                        var result = await dialog.Result;
                    }
                    else
                    {
                        // The label print receives only the order Id, so saving first stores the
                        // Ready flags toggled in OnSelectItem. The saved copy then becomes the
                        // page's order.
                        var readyResult = await orderService.SaveAsync(this.orderData);
                        this.orderData = readyResult;
                        var result = await this.printDocumentsService.PrintSelectedLabelsReceipt(this.orderData.Id);
                        await ShowPrintErrorAsync(result);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from the save or the print call are shown as a snackbar, not the print
                // dialog.
                snackbar.Add(ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Asks for confirmation only when the order is InPreparation and has unready items.
        /// Cancelling returns before the overlay is shown, so no hide call is needed. The finally
        /// block hides the overlay even when the method returns early after a reload.
        /// </summary>
        private async Task ContinueOrderFlow()
        {
            if (orderData.Status == OrderStatus.InPreparation)
            {
                if (orderData?.Items?.Any(x => x.Ready != true) == true)//any of the items is not ready
                {
                    var parameters = new DialogParameters<Components.ConfirmationDialog>
                    {
                        { x => x.ContentText, "This order contains products that are not ready yet. Are you sure you want to continue?" },
                        { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                        { x => x.Color, Color.Error },
                    };
                    var options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Large, FullWidth = true, BackdropClick = false };
                    var dialog = await dialogService.ShowAsync<Components.ConfirmationDialog>(languageContainerService.Keys["Confirmation"], parameters, options);
                    var result = await dialog.Result;
                    if (result?.Canceled == true)
                    {
                        return;
                    }
                }
            }
            await layout.ShowHideLoading();
            try
            {
                if(orderData != null)
                {
                    orderData = await orderProcessService.ContinueOrderFlow(orderData);
                    // The page stays open and reloads only while the order remains InPreparation;
                    // a null result or any other status leaves for the POS screen.
                    if (orderData != null && orderData.Status== OrderStatus.InPreparation)
                    {
                        FetchData();
                        return;
                    }
                    else
                    {
                        this.navigationManager.NavigateTo("./posscreen", forceLoad: false);
                    }
                }
            }
            catch (Exception ex)
            {
                snackbar.Add(ex.Message, Severity.Error);
            }
            finally
            {
                await layout.ShowHideLoading();
            }
        }

        /// <summary>
        /// Maps each known status to its bottom-navigation tab index and reloads the page fully
        /// with forceLoad. Unlisted statuses, or no order, go to the plain POS screen without a
        /// reload.
        /// </summary>
        private async Task Close()
        {
            if (this.orderData != null)
            {
                switch (this.orderData.Status)
                {
                    case OrderStatus.NewOrder:
                        navigationManager.NavigateTo($"./posscreen/{(int)BottomNavigationIndex.NewOrders}", forceLoad: true);
                        break;
                    case OrderStatus.InPreparation:
                        navigationManager.NavigateTo($"./posscreen/{(int)BottomNavigationIndex.InPreparation}", forceLoad: true);
                        break;
                    case OrderStatus.ReadyForPickup:
                        navigationManager.NavigateTo($"./posscreen/{(int)BottomNavigationIndex.ReadyForPickup}", forceLoad: true);
                        break;
                    case OrderStatus.InRoute:
                        navigationManager.NavigateTo($"./posscreen/{(int)BottomNavigationIndex.Delivery}", forceLoad: true);
                        break;
                    case OrderStatus.Delivered:
                        navigationManager.NavigateTo($"./posscreen/{(int)BottomNavigationIndex.Completed}", forceLoad: true);
                        break;
                    default:
                        navigationManager.NavigateTo("./posscreen", forceLoad: false);
                        break;
                }
            }
            else
                navigationManager.NavigateTo("./posscreen", forceLoad: false);
        }

        /// <summary>
        /// Clicks change readiness only for orders in preparation; for other statuses they do
        /// nothing. The toggle stays local until PrintLabels saves the order.
        /// </summary>
        private async Task OnSelectItem(OrderItemDTO data)
        {
            if (this.orderData.Status == OrderStatus.InPreparation)
            {
                data.Ready = !data.Ready;
            }
        }

        public void Dispose()
        {
        }
    }
}
