/*
 * Shows one order in a MudBlazor dialog and offers Close, Print, Refund and Void buttons. The
 * order is loaded by orderId when the component initializes. BuildRenderTree builds the markup by
 * hand: OrderDetail draws the order with selection enabled, and the Print, Refund and Void buttons
 * appear only after an order has loaded. Refund and Void follow the same chain: a permission
 * check, a confirmation dialog, a service call, an info dialog with the outcome, then a re-render.
 * selectedOrder is the shared state; the initial fetch sets it, and a successful void or refund
 * replaces it with the order the service returns.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Services;
using ShareServices.ClientServices;
namespace Pos.Components.Components
{
    /// <summary>
    /// Dispose is empty, so disposing the component releases nothing.
    /// </summary>
    public class OrderDetailDialog : ComponentBase, IDisposable
    {
        /// <summary>
        /// Cascaded by the dialog host; OnCancel closes the dialog through it.
        /// </summary>
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
        /// <summary>
        /// Key passed both to GetAsync when loading and to PrintOrderReceipt when printing.
        /// </summary>
        [Parameter] public Guid orderId { get; set; }
        [Inject] IOrderService orderService { get; set; } = null!;
        /// <summary>
        /// Stays null until the fetch succeeds. While it is null, the order body and the Print,
        /// Refund and Void buttons are not rendered. After a successful void or refund it is
        /// replaced by the service's returned order.
        /// </summary>
        public OrderDTO? selectedOrder { get; set; }
        [Inject] private IPrintDocumentsService printDocumentsService { get; set; } = null!;
        [Inject] private ICheckPermissionsService checkPermissionsService { get; set; } = null!;
        [Inject] private IDialogService dialogService { get; set; } = null!;
        [Inject] private IJSRuntime jsRuntime { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private ILanguageContainerService languageContainerService { get; set; } = null!;
        [Inject] private ISnackbar snackbar { get; set; } = null!;
        [Inject] private IConfiguration config { get; set; } = null!;

        public bool isLoading  { get; set; } = false;


        /// <summary>
        /// The order is fetched before the first render completes, so the first paint may show only
        /// the Close button.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await FetchData();
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Any exception from GetAsync is swallowed and selectedOrder keeps its previous value,
        /// which is null on first load. The finally block re-renders in both cases.
        /// </summary>
        private async Task FetchData()
        {
            try
            {
                this.selectedOrder = await this.orderService.GetAsync(this.orderId);
            }
            catch { }
            finally
            {
                await this.InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Failures while printing are swallowed, and no message reaches the user.
        /// </summary>
        private async Task OnPrint()
        {
            try
            {
                await printDocumentsService.PrintOrderReceipt(orderId);
            }
            catch { }
        }

        private void OnCancel()
        {
            MudDialog.Cancel();
        }

        /// <summary>
        /// Stops quietly if the permission check returns false. The void runs only when the
        /// confirmation dialog returns a result that is not canceled.
        /// </summary>
        async Task VoidOrder()
        {
            var validate = await checkPermissionsService.ValidatePermission(RolePermissionType.OrderVoid);
            if (validate == false) { return; }

            var parameters = new DialogParameters<ConfirmationDialog>
            {
                { x => x.ContentText, "Order will be voided. Are you sure you want to continue?" },
                { x => x.ButtonText, "Confirm" },
                { x => x.Color, MudBlazor.Color.Error }
            };
            var options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Large };
            var dialog = await dialogService.ShowAsync<ConfirmationDialog>("Void Order", parameters, options);
            var result = await dialog.Result;
            // A null or canceled result leaves the order untouched.
            if (result is null || result?.Canceled == true)
            {

            }
            else
            {
                await AcceptVoidOrder();
            }
        }

        /// <summary>
        /// Success requires both Result to be true and Data to be non-null. In that case the
        /// returned order replaces selectedOrder, so the status-dependent buttons re-evaluate on
        /// the next render.
        /// </summary>
        private async Task AcceptVoidOrder()
        {
            try
            {
                // selectedOrder is non-null here in practice, because the Void button is only
                // rendered once an order exists.
                var response = await orderService.VoidOrderAsync(this.selectedOrder.Id);
                if (response.Result && response.Data != null)
                {
                    this.selectedOrder = response.Data;
                    await ShowInfo("Order has been voided successfully", MudBlazor.Color.Dark);
                }
                else
                {
                    // The service's Message is appended to the generic failure text.
                    await ShowInfo("Order could not be voided at this time. Please try again. " + response.Message, MudBlazor.Color.Error);
                }

            }
            catch (Exception ex)
            {
                await ShowInfo("Order could not be voided at this time. Please try again. " + ex.Message, MudBlazor.Color.Error);
            }
            finally
            {
                // Runs only after ShowInfo's dialog has been closed, because ShowInfo awaits the
                // dialog result.
                await this.InvokeAsync(StateHasChanged);
            }
        }
        async Task RefundOrder()
        {
            // At least one item must be both Selected and in status Done. For example, two
            // selected items that are not Done still trigger this message, and no permission check
            // happens.
            if (selectedOrder?.Items is null || !selectedOrder.Items.Any(x => x.Selected == true && x.Status == OrderItemStatus.Done))
            {
                await ShowInfo("No product has been selected for refund. Please select at least one item with status Done before continuing.", MudBlazor.Color.Dark);
                return;
            }

            var validate = await checkPermissionsService.ValidatePermission(RolePermissionType.OrderRefund);
            if (validate == false) { return; }

            var parameters = new DialogParameters<ConfirmationDialog>
            {
                { x => x.ContentText, "Selected items will be refunded. Are you sure you want to continue?" },
                { x => x.ButtonText, "Confirm" },
                { x => x.Color, MudBlazor.Color.Error }
            };
            var options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Large };
            var dialog = await dialogService.ShowAsync<ConfirmationDialog>("Refund Order", parameters, options);
            var result = await dialog.Result;
            // As with voiding, a null or canceled result does nothing.
            if (result is null || result?.Canceled == true)
            {

            }
            else
            {
                await AcceptRefundOrder();
            }
        }

        /// <summary>
        /// Mirrors AcceptVoidOrder, but it sends the whole selectedOrder rather than its Id, so the
        /// item Selected flags travel with the request.
        /// </summary>
        private async Task AcceptRefundOrder()
        {
            try
            {
                var response = await orderService.RefundOrderAsync(this.selectedOrder);
                if (response.Result && response.Data != null)
                {
                    this.selectedOrder = response.Data;
                    await ShowInfo("Order has been refunded successfully", MudBlazor.Color.Dark);
                }
                else
                {
                    await ShowInfo("Order could not be refunded at this time. Please try again. " + response.Message, MudBlazor.Color.Error);
                }

            }
            catch (Exception ex)
            {
                await ShowInfo("Order could not be refunded at this time. Please try again. " + ex.Message, MudBlazor.Color.Error);
            }
            finally
            {
                await this.InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Awaits the dialog's Result, so the caller does not continue until the user dismisses the
        /// info dialog.
        /// </summary>
        async Task ShowInfo(string message, MudBlazor.Color color)
        {
            var parameters = new DialogParameters<InfoDialog>
            {
                { x => x.ContentText, message },
                { x => x.ButtonText, "Accept" },
                { x => x.Color, color }
            };
            var options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Large };
            var dialog = await dialogService.ShowAsync<InfoDialog>("Information", parameters, options);
            var result = await dialog.Result;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Sequence numbers are fixed per call site so Blazor's diff can match frames between
        /// renders. New elements need numbers that overlap no existing block.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudContainer>(2);
                content.AddComponentParameter(3, "Class", "ui-dialog-body");
                content.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<MudCard>(5);
                    container.AddComponentParameter(6, "Outlined", false);
                    container.AddComponentParameter(7, "Elevation", 0);
                    container.AddAttribute(8, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<MudCardContent>(9);
                        card.AddComponentParameter(10, "Class", "pa-0 ma-0");
                        card.AddAttribute(11, "ChildContent", (RenderFragment)(cardContent =>
                        {
                            // Nothing is drawn in the body until an order has loaded.
                            if (selectedOrder != null)
                            {
                                cardContent.OpenComponent<OrderDetail>(12);
                                cardContent.AddComponentParameter(13, "orderData", selectedOrder);
                                cardContent.AddComponentParameter(14, "EnableSelection", true);
                                cardContent.CloseComponent();
                            }
                        }));
                        card.CloseComponent();
                    }));
                    container.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(15, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudStack>(16);
                actions.AddComponentParameter(17, "Row", true);
                actions.AddComponentParameter(18, "StretchItems", (StretchItems?)StretchItems.All);
                actions.AddComponentParameter(19, "AlignItems", (AlignItems?)AlignItems.Center);
                actions.AddComponentParameter(20, "Spacing", 2);
                actions.AddAttribute(21, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudPaper>(22);
                    stack.AddComponentParameter(23, "Elevation", 0);
                    stack.AddComponentParameter(24, "Square", true);
                    stack.AddAttribute(25, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenElement(26, "div");
                        paper.AddAttribute(27, "style", "text-align:right;");
                        paper.AddAttribute(28, "class", "ml-auto");

                        // Each AddActionButton call uses its start number plus eight more, nine
                        // numbers in all. So Close takes 29–37, Print 38–46, Refund 47–55, the
                        // markup 56, and Void 57–65.
                        AddActionButton(paper, 29, MudBlazor.Color.Error,
                            EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel),
                            languageContainerService.Keys["Close"]);

                        if (selectedOrder != null)
                        {
                            AddActionButton(paper, 38, MudBlazor.Color.Dark,
                                EventCallback.Factory.Create<MouseEventArgs>(this, OnPrint),
                                languageContainerService.Keys["Print"]);

                            // Compares positions in the OrderStatus enum. Refund and Void are
                            // hidden for Refunded, Voided and every status ordered between them,
                            // and shown for statuses outside that range.
                            if (selectedOrder.Status < OrderStatus.Refunded || selectedOrder.Status > OrderStatus.Voided)
                            {
                                AddActionButton(paper, 47, MudBlazor.Color.Error,
                                    EventCallback.Factory.Create<MouseEventArgs>(this, RefundOrder),
                                    "Refund Order");
                                // Takes the single free number between the Refund block, which
                                // ends at 55, and the Void block, which starts at 57.
                                paper.AddMarkupContent(56, "\r\n");
                                AddActionButton(paper, 57, MudBlazor.Color.Error,
                                    EventCallback.Factory.Create<MouseEventArgs>(this, VoidOrder),
                                    "Void Order");
                            }
                        }

                        paper.CloseElement();
                    }));
                    stack.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one filled, large MudButton. It uses sequence through sequence + 8, so callers
        /// must leave nine consecutive numbers free for each call.
        /// </summary>
        private static void AddActionButton(RenderTreeBuilder builder, int sequence, MudBlazor.Color color, EventCallback<MouseEventArgs> onClick, string text)
        {
            builder.OpenComponent<MudButton>(sequence);
            builder.AddComponentParameter(sequence + 1, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(sequence + 2, "Variant", Variant.Filled);
            builder.AddComponentParameter(sequence + 3, "Color", color);
            builder.AddComponentParameter(sequence + 4, "Size", Size.Large);
            builder.AddComponentParameter(sequence + 5, "Class", "ma-1");
            builder.AddComponentParameter(sequence + 6, "OnClick", onClick);
            // The label is added inside its own child fragment; it still uses sequence + 8 so each
            // call's numbers stay within one contiguous block.
            builder.AddAttribute(sequence + 7, "ChildContent", (RenderFragment)(child => child.AddContent(sequence + 8, text)));
            builder.CloseComponent();
        }
    }
}
