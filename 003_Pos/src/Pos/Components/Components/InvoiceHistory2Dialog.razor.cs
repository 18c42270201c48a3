/*
 * Shows a dialog that lists orders for the station's location page by page and lets the user pick
 * one to view, print or return to the caller, or scan an order number to return it directly. The
 * markup is built in code and has two modes: when detailOrderView is set, the body shows only that
 * order's detail; otherwise it shows a scan form above a filterable order table, with the pager
 * and action buttons in the dialog footer. Every list search goes through FetchData, which sends
 * the shared model to the order service and replaces it with the service's reply. Filters, date
 * pickers and the pager only change model fields and then call FetchData. A repeating timer keeps
 * moving focus to the scan box so scanner keystrokes land there; it is paused while an on-screen
 * keyboard dialog is open and stopped on dispose. The dialog closes with an OrderDTO when a scan
 * matches an allowed status or Recall is pressed, and closes cancelled through the Close button.
 */
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using ShareLibrary;
using Pos.Helper;
using System.Linq.Expressions;
using System.Timers;
using MudBlazor.Utilities;
using Microsoft.AspNetCore.Components;
using AKSoftware.Localization.MultiLanguages;
using DBModel.Models;
using DBModel;
using ShareServices.ClientServices;
using DBModel.Enums;
using Pos.Services;

namespace Pos.Components.Components
{
    public class InvoiceHistory2Dialog : ComponentBase, IDisposable
    {
        /// <summary>
        /// Opens the on-screen keyboard dialogs for the scan box and the search box.
        /// </summary>
        [Inject]
        IDialogService dialogService { get; set; }


        [Inject]
        IJSRuntime jsRuntime { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Source of the localized captions looked up by key in the render tree. The scan
        /// placeholder, the picker Clear buttons, the Search button and the detail toggle captions
        /// are fixed English strings instead.
        /// </summary>
        [Inject]
        ILanguageContainerService languageContainerService { get; set; }

        /// <summary>
        /// Shows the print service's error text when a receipt print reports failure.
        /// </summary>
        [Inject]
        ISnackbar snackbar { get; set; }

        [Inject]
        IConfiguration config { get; set; }


        /// <summary>
        /// Cascaded by the hosting MudBlazor dialog. Close hands an order back to whoever opened
        /// the dialog, and Cancel ends it without one, so the component has to be shown through the
        /// dialog service for these calls to work.
        /// </summary>
        [CascadingParameter]
        IMudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Order data source: GetByNumberAsync for scans, SearchMiniAsync for the paged list, and
        /// GetAsync for the full order behind a selected row.
        /// </summary>
        [Inject]
        IOrderService service { get; set; }

        /// <summary>
        /// Read in FetchData to learn which location's orders to list.
        /// </summary>
        [Inject]
        IStationSettingsService stationSettingsService { get; set; }
        /// <summary>
        /// Cached after the first non-null read in FetchData. While it stays null, every fetch asks
        /// the service again and ParentId is sent as null.
        /// </summary>
        StationSettingsTB stationSettings { get; set; }

        /// <summary>
        /// Prints the receipt for the selected row by order id; its result carries Success and
        /// Error, which OnPrint checks.
        /// </summary>
        [Inject]
        IPrintDocumentsService printDocumentsService { get; set; }

        MudTable<OrderDTOMini> tableData;
        /// <summary>
        /// Request and reply in one object: filters, page index and page size go out to
        /// SearchMiniAsync, and the returned object, carrying Ldata and PagesCount, replaces this
        /// one. PagAmt 20 sets the page size of the first request; later requests carry whatever
        /// the previous reply held.
        /// </summary>
        GenericModel<OrderDTOMini> model { get; set; } = new() { PagAmt = 20 };

        /// <summary>
        /// Set by reference capture when each date picker renders; their Clear actions call
        /// ClearAsync through these references.
        /// </summary>
        private MudDatePicker? _pickerFrom;
        private MudDatePicker? _pickerTo;
        /// <summary>
        /// Captured reference to the scan text field. It stays null until the first render, which
        /// is why the focus and blur helpers check it first.
        /// </summary>
        private MudTextField<string>? scanOrderInput;

        OrderDTO editModel { get; set; }

        /// <summary>
        /// Order selected in the list, setted when the user clicks on a row
        /// </summary>
        OrderDTOMini selectedOrder { get; set; }


        /// <summary>
        /// Order selected and Detail of the order, setted when the user clicks on a "Details" button 
        /// </summary>
        [Parameter]
        public OrderDTO detailOrderView { get; set; }
        /// <summary>
        /// Statuses the caller allows. The list is copied into every search request, and a scanned
        /// order whose status is not in it is refused with a message. Null means no status
        /// restriction on either path.
        /// </summary>
        [Parameter]
        public List<OrderStatus> orderStatus { get; set; }


        // Barcode / QR scan input and the timer that keeps it focused
        private System.Timers.Timer? scanFocusTimer;
        /// <summary>
        /// Edit model of the scan form. Upc holds the code that was typed, scanned or entered on
        /// the keyboard dialog, and it is cleared after each scan attempt.
        /// </summary>
        ScanCartModel scanModel { get; set; } = new();
        /// <summary>
        /// Warning text shown under the scan row. It is cleared at the start of each scan and
        /// rendered only when non-empty.
        /// </summary>
        private string? scanMessage { get; set; }

        protected async override Task OnInitializedAsync()
        {
            // Fires every 2000 ms on a thread-pool thread and keeps firing because AutoReset is
            // set. It runs from creation, so the scan box regains focus about two seconds after
            // the user clicks elsewhere.
            scanFocusTimer = new System.Timers.Timer(2000) { AutoReset = true, Enabled = true };
            scanFocusTimer.Elapsed += async (_, __) => await FocusScanBox();
            // Starts loading the first page; FetchData re-renders the component itself when the
            // reply arrives.
            FetchData();
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }


        /// <summary>
        /// Called from the timer and after each scan. Timer events arrive off the renderer's
        /// thread, so the focus call is marshalled through InvokeAsync. Failures are swallowed so
        /// the timer keeps running.
        /// </summary>
        private async Task FocusScanBox()
        {
            // Skips refocusing while the app is not reported as being in the foreground.
            if (!HardwareShared.AppLifecycle.IsForeground) return;
            try
            {
                if (scanOrderInput is not null)
                    await InvokeAsync(() => { scanOrderInput.FocusAsync(); });
            }
            catch { }
        }

        /// <summary>
        /// Empties the scan code, blurs the field and then focuses it again, so the next scan
        /// starts in an empty, focused box.
        /// </summary>
        private async Task ClearScanBox()
        {
            scanModel.Upc = null;
            try
            {
                if (scanOrderInput is not null)
                    await InvokeAsync(() => { scanOrderInput.BlurAsync(); });
            }
            catch { }
            // The refocus goes through the same foreground check as the timer.
            await FocusScanBox();
        }

        /// <summary>
        /// Handles the scan form submit, from Enter or the Scan button, and the keyboard dialog.
        /// There are three outcomes. An exact order-number match with an allowed status closes the
        /// dialog with that order. A match with any other status shows a refusal. No match falls
        /// back to a text search of the list.
        /// </summary>
        private async Task OnScanOrder()
        {
            // Whitespace around a scanned code is trimmed. An empty or whitespace-only code does
            // nothing and leaves any earlier message in place.
            var code = scanModel?.Upc?.Trim();
            if (string.IsNullOrEmpty(code)) return;
            scanMessage = null;

            try
            {
                try
                {
                    var order = await service.GetByNumberAsync(code);
                    if (order is not null)
                    {
                        // Example: with orderStatus holding only Suspended, a found order in any
                        // other status fails Contains and gets the refusal message. With
                        // orderStatus null, every found order is returned.
                        if (orderStatus is null || orderStatus.Contains(order.Status))
                        {
                            // Returns the OrderDTO from GetByNumberAsync to the dialog's caller;
                            // the finally block still runs afterwards.
                            MudDialog.Close(DialogResult.Ok(order));
                        }
                        else
                        {
                            scanMessage = $"Order # {order.OrderNumber} is {ShareLibrary.Helper.GetDescription(order.Status)} and cannot be recalled.";
                            // Drops any open detail view so the list and the refusal message are
                            // visible.
                            detailOrderView = null;
                            await ClearScanBox();
                        }
                        return;
                    }

                    // Not found by number — fall back to a search of the list.
                    model.Filter = code;
                    // The scanned code stays in model.Filter, so it appears in the search box and
                    // remains applied to later page changes until cleared. The page is reset so
                    // the search starts at the first page.
                    model.PagIdx = 0;
                    await FetchData();
                    // A null Ldata and an empty list both count as no result.
                    if (!(model?.Ldata?.Count > 0))
                        scanMessage = $"No order found for '{code}'.";
                }
                catch (Exception ex)
                {
                    // Errors from either the lookup or the search are shown as the scan message
                    // instead of leaving the event handler.
                    scanMessage = ex.Message;
                }
            }
            finally
            {
                // Runs on every path, including after MudDialog.Close and after the refusal branch
                // has already cleared the box.
                await ClearScanBox();
                // Re-renders so the message and any new list rows appear.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Lets the user type an order number on the on-screen keyboard and runs it as a scan. The
        /// focus timer is stopped first so it does not pull focus back to the scan box behind the
        /// keyboard dialog. The finally block restarts the timer on every exit path, including
        /// cancel.
        /// </summary>
        private async Task OnOpenScanKeyBoard()
        {
            scanFocusTimer?.Stop();
            try
            {
                var parameters = new DialogParameters<AlphanumericKeyboardDialog>();
                var options = new DialogOptions()
                {
                    CloseButton = true,
                    MaxWidth = MaxWidth.Medium,
                    FullWidth = true,
                    BackdropClick = false
                };
                var dialog = await dialogService.ShowAsync<AlphanumericKeyboardDialog>("ENTER ORDER NUMBER", parameters, options);
                var result = await dialog.Result;
                // A cancelled keyboard dialog leaves the scan box as it was.
                if (result?.Canceled == true) return;
                // A non-string result becomes null, which OnScanOrder then ignores.
                scanModel.Upc = result.Data as string;
                await OnScanOrder();
            }
            catch { }
            finally { scanFocusTimer?.Start(); }
        }
        /// <summary>
        /// The single path to the server for the list. It loads the station settings if they are
        /// missing, resets Data and ErrorMsg, and stamps the status filter and the station's
        /// location onto the model. It then replaces the model with the service's reply. A null
        /// reply or an exception leaves the previous model and rows on screen, and the finally
        /// block always re-renders.
        /// </summary>
        protected async Task FetchData()
        {
            try
            {
                stationSettings ??= await stationSettingsService.GetFirstAsync();

                // Each request is sent with an empty Data object and no leftover error text.
                model.ErrorMsg = null;
                model.Data = new OrderDTOMini();
                // ToList makes a new list, so the request does not share the parameter's list
                // instance.
                model.OrderStatus = orderStatus?.ToList();
                model.ParentId = stationSettings?.LocationId;// Location Id is used to filter the orders by the location of the station

                var result = await service.SearchMiniAsync(model);
                // Because the reply replaces the whole model, the page index, filter and dates
                // shown afterwards are the ones the reply carries.
                if (result != null)
                    model = result;


            }
            catch
            {

            }
            finally
            {
                await InvokeAsync(StateHasChanged);
            }
        }



        /// <summary>
        /// Records the clicked row. Once it is set, the footer shows View Detail and Print, plus
        /// Recall for suspended orders. FetchData does not reset it, so the selection survives page
        /// changes.
        /// </summary>
        private void RowClickEvent(TableRowClickEventArgs<OrderDTOMini> tableRowClickEventArgs)
        {
            selectedOrder = tableRowClickEventArgs?.Item ?? null;


        }


        /// <summary>
        /// Row class callback for the table. It matches by reference, so only the exact instance
        /// that was clicked is highlighted, not an equal object from a later fetch.
        /// </summary>
        string SelectedRowClassFunc(OrderDTOMini element, int rowNumber)
        {
            if (selectedOrder != null && ReferenceEquals(selectedOrder, element))
                return "selected";
            else
                return string.Empty;
        }


        #region Methods for Paginador
        /// <summary>
        /// Moves to page pIndex and refetches, ignoring indices outside 0 to PagesCount-1. Example:
        /// with PagesCount 3 on the last page (PagIdx 2), the right arrow asks for 3 and nothing
        /// happens, and on the first page the left arrow asks for -1 and is ignored. When
        /// PagesCount is 0, only negative indices are rejected.
        /// </summary>
        protected async Task OnPagingChange(int pIndex)
        {
            if ((model.PagesCount > 0 && model.PagesCount <= pIndex)
                    || pIndex < 0)
            {
                return;
            }
            model.PagIdx = pIndex;
            await FetchData();
        }

        #endregion

        /// <summary>
        /// Runs a search from the first page with the current filters. It is used by the Search
        /// button, the search box's clear button, both date pickers closing, and Reset.
        /// </summary>
        protected async Task OnFilter()
        {
            model.PagIdx = 0;
            await FetchData();
        }

        /// <summary>
        /// Nulls the text, date and order-type filters, then searches from page 0 through OnFilter.
        /// </summary>
        private async Task Reset()
        {
            // Clear the filters instead of reconstructing the model to keep pagination settings
            model.FromDate = null;
            model.ToDate = null;
            model.OrderTypes = null;
            model.Filter = null;
            model.PagIdx = 0;

            await OnFilter();
        }

        /// <summary>
        /// Fills the search box from the on-screen keyboard without running the search; the user
        /// still presses Search or Enter. The focus timer is paused meanwhile so it does not steal
        /// focus, and the finally block restarts it.
        /// </summary>
        private async Task OnOpenKeyBoard()
        {
            scanFocusTimer?.Stop();
            try
            {
                var parameters = new DialogParameters<AlphanumericKeyboardDialog>();
                var options = new DialogOptions()
                {
                    CloseButton = true,
                    MaxWidth = MaxWidth.Medium,
                    FullWidth = true,
                    BackdropClick = false
                };
                var dialog = await dialogService.ShowAsync<AlphanumericKeyboardDialog>("KEYBOARD", parameters, options);
                var result = await dialog.Result;
                if (result?.Canceled == true) return;
                model.Filter = result.Data as string;
            }
            catch { }
            finally { scanFocusTimer?.Start(); }
        }

        /// <summary>
        /// Toggles between list and detail. With no detail shown and a row selected, it loads the
        /// full order into detailOrderView, which switches the dialog body to OrderDetail. In any
        /// other state it clears detailOrderView and the list returns. The footer button's caption
        /// follows the same state.
        /// </summary>
        private async System.Threading.Tasks.Task OnDetailView()
        {
            if (detailOrderView == null && selectedOrder != null)
            {
                // The list row is an OrderDTOMini, so the full OrderDTO is fetched by the row's
                // id.
                detailOrderView = await service.GetAsync(selectedOrder.Id);
            }
            else
            {
                detailOrderView = null;
            }
        }



        /// <summary>
        /// Prints the selected row's receipt. A reported failure becomes an error snackbar, while
        /// exceptions are swallowed without any message.
        /// </summary>
        private async Task OnPrint()
        {
            try
            {
                if (selectedOrder is not null)
                {
                    var result = await printDocumentsService.PrintOrderReceipt(selectedOrder.Id);
                    if (!result.Success)
                        snackbar.Add(result.Error, Severity.Error);
                }
            }
            catch { }
        }

        /// <summary>
        /// Recall button handler: loads the full OrderDTO for the selected row and returns it to
        /// the caller. No orderStatus check is made here; the button itself appears only for
        /// suspended rows.
        /// </summary>
        private async Task OnSubmit()
        {
            if (selectedOrder != null)
            {
                var order = await service.GetAsync(selectedOrder.Id);
                MudDialog.Close(DialogResult.Ok(order));
            }
        }

        /// <summary>
        /// Close button handler: ends the dialog with a cancelled result.
        /// </summary>
        void OnCancel()
        {
            MudDialog.Cancel();
        }

        /// <summary>
        /// Stops and releases the focus timer when the component leaves the render tree, so no
        /// further focus calls are scheduled against a removed field. Errors are ignored.
        /// </summary>
        public void Dispose()
        {
            try
            {
                scanFocusTimer?.Stop();
                scanFocusTimer?.Dispose();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Builds the markup in code. The integer passed to each Open or Add call is a sequence
        /// number that the renderer uses to match nodes between renders. Each must stay a fixed
        /// literal that is unique across this method and BuildOrderTable, which fills the 68 to 243
        /// range inside the list card. Computing these numbers at run time would defeat that
        /// matching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                // Detail mode renders only OrderDetail and returns early, so the scan form, the
                // table and their captured references are absent while it is shown.
                if (detailOrderView != null)
                {
                    content.OpenComponent<MudContainer>(2);
                    content.AddComponentParameter(3, "Class", "ui-dialog-body");
                    content.AddAttribute(4, "ChildContent", (RenderFragment)(detail =>
                    {
                        detail.OpenComponent<OrderDetail>(5);
                        detail.AddComponentParameter(6, "orderData", detailOrderView);
                        detail.CloseComponent();
                    }));
                    content.CloseComponent();
                    return;
                }

                content.OpenComponent<MudContainer>(7);
                content.AddComponentParameter(8, "Class", "ui-dialog-body");
                content.AddAttribute(9, "ChildContent", (RenderFragment)(body =>
                {
                    // Scan form
                    body.OpenComponent<EditForm>(10);
                    // A separate EditForm for the scan means Enter in the scan box submits to
                    // OnScanOrder rather than to the list search.
                    body.AddComponentParameter(11, "Model", scanModel);
                    body.AddComponentParameter(12, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, OnScanOrder));
                    body.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => scanForm =>
                    {
                        scanForm.OpenComponent<MudPaper>(14);
                        scanForm.AddComponentParameter(15, "Elevation", 0);
                        scanForm.AddComponentParameter(16, "Class", "pa-2 mb-1");
                        scanForm.AddAttribute(17, "ChildContent", (RenderFragment)(scanPaper =>
                        {
                            scanPaper.OpenComponent<MudStack>(18);
                            scanPaper.AddComponentParameter(19, "Row", true);
                            scanPaper.AddComponentParameter(20, "AlignItems", (AlignItems?)AlignItems.Center);
                            scanPaper.AddComponentParameter(21, "Spacing", 1);
                            scanPaper.AddComponentParameter(22, "StretchItems", (StretchItems?)StretchItems.Start);
                            scanPaper.AddAttribute(23, "ChildContent", (RenderFragment)(scanRow =>
                            {
                                scanRow.OpenComponent<MudTextField<string>>(24);
                                scanRow.AddComponentParameter(25, "Placeholder", "Scan the order ticket bar code ...");
                                scanRow.AddComponentParameter(26, "Label", languageContainerService.Keys["OrderNumber"]);
                                scanRow.AddComponentParameter(27, "Variant", Variant.Outlined);
                                scanRow.AddComponentParameter(28, "Margin", Margin.Dense);
                                scanRow.AddComponentParameter(29, "InputMode", PosInput.ScanInputMode);
                                scanRow.AddComponentParameter(30, "Adornment", Adornment.End);
                                scanRow.AddComponentParameter(31, "AdornmentIcon", Icons.Material.Filled.Keyboard);
                                scanRow.AddComponentParameter(32, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOpenScanKeyBoard));
                                // Value plus ValueChanged is the expanded form of two-way binding
                                // on scanModel.Upc.
                                scanRow.AddComponentParameter(33, "Value", scanModel.Upc);
                                scanRow.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => scanModel.Upc = value));
                                // FocusScanBox and ClearScanBox use this reference after render.
                                scanRow.AddComponentReferenceCapture(35, value => scanOrderInput = (MudTextField<string>)value);
                                scanRow.CloseComponent();

                                scanRow.OpenComponent<MudButton>(37);
                                // A submit-type button, so clicking it submits the scan EditForm
                                // just as Enter does.
                                scanRow.AddComponentParameter(38, "ButtonType", ButtonType.Submit);
                                scanRow.AddComponentParameter(39, "Variant", Variant.Filled);
                                scanRow.AddComponentParameter(40, "Color", Color.Primary);
                                scanRow.AddComponentParameter(41, "Size", Size.Large);
                                scanRow.AddComponentParameter(42, "StartIcon", Icons.Material.Filled.QrCodeScanner);
                                scanRow.AddAttribute(43, "ChildContent", (RenderFragment)(text => text.AddContent(44, languageContainerService.Keys["Scan"])));
                                scanRow.CloseComponent();
                            }));
                            scanPaper.CloseComponent();

                            // The warning appears only when OnScanOrder left a message.
                            if (!string.IsNullOrEmpty(scanMessage))
                            {
                                scanPaper.OpenComponent<MudAlert>(45);
                                scanPaper.AddComponentParameter(46, "Severity", Severity.Warning);
                                scanPaper.AddComponentParameter(47, "Dense", true);
                                scanPaper.AddComponentParameter(48, "Class", "mt-1");
                                scanPaper.AddAttribute(49, "ChildContent", (RenderFragment)(text => text.AddContent(50, scanMessage)));
                                scanPaper.CloseComponent();
                            }
                        }));
                        scanForm.CloseComponent();
                    }));
                    body.CloseComponent();

                    // Order list form
                    body.OpenComponent<EditForm>(52);
                    body.AddComponentParameter(53, "Model", model);
                    // Enter in the search box submits this form, which refetches at the current
                    // page index instead of going back to the first page as OnFilter does.
                    body.AddComponentParameter(54, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, FetchData));
                    body.AddAttribute(55, "ChildContent", (RenderFragment<EditContext>)(context => listForm =>
                    {
                        // Attaches data-annotation validation to this form's EditContext for the
                        // list model.
                        listForm.OpenComponent<DataAnnotationsValidator>(56);
                        listForm.CloseComponent();

                        listForm.OpenComponent<MudCard>(58);
                        listForm.AddComponentParameter(59, "Elevation", 0);
                        listForm.AddAttribute(60, "ChildContent", (RenderFragment)(card =>
                        {
                            card.OpenComponent<MudCardContent>(61);
                            card.AddAttribute(62, "ChildContent", (RenderFragment)(cardContent =>
                            {
                                cardContent.OpenComponent<MudGrid>(63);
                                cardContent.AddAttribute(64, "ChildContent", (RenderFragment)(grid =>
                                {
                                    grid.OpenComponent<MudItem>(65);
                                    grid.AddComponentParameter(66, "xs", 12);
                                    // BuildOrderTable writes the table into this full-width grid
                                    // item.
                                    grid.AddAttribute(67, "ChildContent", (RenderFragment)(item => BuildOrderTable(item)));
                                    grid.CloseComponent();
                                }));
                                cardContent.CloseComponent();
                            }));
                            card.CloseComponent();
                        }));
                        listForm.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                content.CloseComponent();
            }));

            // The footer is a three-slot row holding an empty spacer, the pager and the buttons;
            // StretchItems.Middle lets the pager slot take the spare width.
            builder.AddAttribute(244, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudStack>(245);
                actions.AddComponentParameter(246, "Row", true);
                actions.AddComponentParameter(247, "StretchItems", (StretchItems?)StretchItems.Middle);
                actions.AddComponentParameter(248, "AlignItems", (AlignItems?)AlignItems.Center);
                actions.AddComponentParameter(249, "Spacing", 2);
                actions.AddAttribute(250, "ChildContent", (RenderFragment)(actionRow =>
                {
                    actionRow.OpenComponent<MudPaper>(251);
                    actionRow.AddComponentParameter(252, "Elevation", 0);
                    actionRow.AddComponentParameter(253, "Square", true);
                    actionRow.CloseComponent();

                    // Pager
                    actionRow.OpenComponent<MudPaper>(255);
                    actionRow.AddComponentParameter(256, "Elevation", 0);
                    actionRow.AddComponentParameter(257, "Square", true);
                    actionRow.AddAttribute(258, "ChildContent", (RenderFragment)(pagerPaper =>
                    {
                        pagerPaper.OpenComponent<MudStack>(259);
                        pagerPaper.AddComponentParameter(260, "Row", true);
                        pagerPaper.AddComponentParameter(261, "StretchItems", (StretchItems?)StretchItems.None);
                        pagerPaper.AddComponentParameter(262, "AlignItems", (AlignItems?)AlignItems.Center);
                        pagerPaper.AddComponentParameter(263, "Spacing", 2);
                        pagerPaper.AddComponentParameter(264, "Justify", (Justify?)Justify.Center);
                        pagerPaper.AddAttribute(265, "ChildContent", (RenderFragment)(pager =>
                        {
                            // The pager shows only when the reply reports pages and the list, not
                            // the detail view, is on screen.
                            if (model?.PagesCount > 0 && detailOrderView == null)
                            {
                                pager.OpenComponent<MudIconButton>(266);
                                pager.AddComponentParameter(267, "Icon", Icons.Material.Filled.ArrowCircleLeft);
                                pager.AddComponentParameter(268, "Variant", Variant.Text);
                                pager.AddComponentParameter(269, "Color", Color.Primary);
                                pager.AddComponentParameter(270, "Size", Size.Large);
                                pager.AddComponentParameter(271, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) =>
                                {
                                    if (model != null)
                                        _ = OnPagingChange(model.PagIdx - 1);
                                }));
                                pager.CloseComponent();

                                pager.OpenComponent<MudText>(273);
                                pager.AddComponentParameter(274, "Align", Align.Center);
                                pager.AddComponentParameter(275, "Typo", Typo.body1);
                                // PagIdx is zero-based; for example, PagIdx 0 with 3 pages shows
                                // "1 / 3".
                                pager.AddAttribute(276, "ChildContent", (RenderFragment)(text => text.AddContent(277, $"{model.PagIdx + 1} / {model?.PagesCount}")));
                                pager.CloseComponent();

                                pager.OpenComponent<MudIconButton>(279);
                                pager.AddComponentParameter(280, "Icon", Icons.Material.Filled.ArrowCircleRight);
                                pager.AddComponentParameter(281, "Variant", Variant.Text);
                                pager.AddComponentParameter(282, "Color", Color.Primary);
                                pager.AddComponentParameter(283, "Size", Size.Large);
                                pager.AddComponentParameter(284, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) =>
                                {
                                    if (model != null)
                                        _ = OnPagingChange(model.PagIdx + 1);
                                }));
                                pager.CloseComponent();
                            }
                        }));
                        pagerPaper.CloseComponent();
                    }));
                    actionRow.CloseComponent();

                    // Buttons
                    actionRow.OpenComponent<MudPaper>(286);
                    actionRow.AddComponentParameter(287, "Elevation", 0);
                    actionRow.AddComponentParameter(288, "Square", true);
                    actionRow.AddAttribute(289, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenElement(290, "div");
                        buttons.AddAttribute(291, "style", "text-align:right;");
                        buttons.AddAttribute(292, "class", "ml-auto");

                        buttons.OpenComponent<MudButton>(293);
                        buttons.AddComponentParameter(294, "ButtonType", ButtonType.Button);
                        buttons.AddComponentParameter(295, "Variant", Variant.Filled);
                        buttons.AddComponentParameter(296, "Color", Color.Error);
                        buttons.AddComponentParameter(297, "Size", Size.Large);
                        buttons.AddComponentParameter(298, "Class", "ma-1");
                        buttons.AddComponentParameter(299, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                        buttons.AddAttribute(300, "ChildContent", (RenderFragment)(text => text.AddContent(301, languageContainerService.Keys["Close"])));
                        buttons.CloseComponent();

                        // Detail, Print and Recall all act on the selected row, so they appear
                        // only when one is set.
                        if (selectedOrder != null)
                        {
                            buttons.OpenComponent<MudButton>(302);
                            buttons.AddComponentParameter(303, "ButtonType", ButtonType.Button);
                            buttons.AddComponentParameter(304, "Variant", Variant.Filled);
                            buttons.AddComponentParameter(305, "Color", Color.Dark);
                            buttons.AddComponentParameter(306, "Size", Size.Large);
                            buttons.AddComponentParameter(307, "Class", "ma-1");
                            buttons.AddComponentParameter(308, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDetailView));
                            // The caption mirrors the toggle in OnDetailView.
                            buttons.AddAttribute(309, "ChildContent", (RenderFragment)(text => text.AddContent(310, detailOrderView != null ? "View List" : "View Detail")));
                            buttons.CloseComponent();

                            buttons.OpenComponent<MudButton>(311);
                            buttons.AddComponentParameter(312, "ButtonType", ButtonType.Button);
                            buttons.AddComponentParameter(313, "Variant", Variant.Filled);
                            buttons.AddComponentParameter(314, "Color", Color.Dark);
                            buttons.AddComponentParameter(315, "Size", Size.Large);
                            buttons.AddComponentParameter(316, "Class", "ma-1");
                            buttons.AddComponentParameter(317, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPrint));
                            buttons.AddAttribute(318, "ChildContent", (RenderFragment)(text => text.AddContent(319, languageContainerService.Keys["Print"])));
                            buttons.CloseComponent();

                            // Recall is offered only for suspended orders.
                            if (selectedOrder.Status == OrderStatus.Suspended)
                            {
                                buttons.OpenComponent<MudButton>(320);
                                buttons.AddComponentParameter(321, "ButtonType", ButtonType.Button);
                                buttons.AddComponentParameter(322, "Variant", Variant.Filled);
                                buttons.AddComponentParameter(323, "Color", Color.Dark);
                                buttons.AddComponentParameter(324, "Size", Size.Large);
                                buttons.AddComponentParameter(325, "Class", "ma-1");
                                buttons.AddComponentParameter(326, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmit));
                                buttons.AddAttribute(327, "ChildContent", (RenderFragment)(text => text.AddContent(328, languageContainerService.Keys["Recall"])));
                                buttons.CloseComponent();
                            }
                        }

                        buttons.CloseElement();
                    }));
                    actionRow.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the order table from model.Ldata, with the filter toolbar, column headers, one
        /// row per order, and the empty and loading texts. Row clicks set selectedOrder, and
        /// RowClassFunc highlights that row.
        /// </summary>
        private void BuildOrderTable(RenderTreeBuilder table)
        {
            table.OpenComponent<MudTable<OrderDTOMini>>(68);
            // Reads Ldata from the current model at each render, so a fetch that replaces the
            // model shows its rows on the next render.
            table.AddComponentParameter(69, "Items", (IEnumerable<OrderDTOMini>)model.Ldata);
            table.AddComponentParameter(70, "Breakpoint", Breakpoint.Md);
            table.AddComponentParameter(71, "HorizontalScrollbar", false);
            table.AddComponentParameter(72, "FixedHeader", true);
            table.AddComponentParameter(73, "FixedFooter", true);
            table.AddComponentParameter(74, "Elevation", 0);
            table.AddComponentParameter(75, "Striped", false);
            table.AddComponentParameter(76, "LoadingProgressColor", Color.Primary);
            table.AddComponentParameter(77, "Dense", false);
            table.AddComponentParameter(78, "Hover", true);
            table.AddComponentParameter(79, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<OrderDTOMini>>(this, RowClickEvent));
            table.AddComponentParameter(80, "RowClassFunc", (Func<OrderDTOMini, int, string>)SelectedRowClassFunc);

            table.AddAttribute(81, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudStack>(82);
                toolbar.AddComponentParameter(83, "Row", true);
                toolbar.AddComponentParameter(84, "StretchItems", (StretchItems?)StretchItems.Middle);
                toolbar.AddComponentParameter(85, "AlignItems", (AlignItems?)AlignItems.Center);
                toolbar.AddComponentParameter(86, "Spacing", 1);
                toolbar.AddComponentParameter(87, "Style", "width:100%!important");
                toolbar.AddAttribute(88, "ChildContent", (RenderFragment)(filters =>
                {
                    filters.OpenComponent<MudPaper>(89);
                    filters.AddComponentParameter(90, "Elevation", 0);
                    filters.AddComponentParameter(91, "Square", true);
                    // The empty paper before the filters fills the first slot of the toolbar row.
                    filters.CloseComponent();

                    // Search text
                    filters.OpenComponent<MudPaper>(93);
                    filters.AddComponentParameter(94, "Elevation", 0);
                    filters.AddComponentParameter(95, "Square", true);
                    filters.AddAttribute(96, "ChildContent", (RenderFragment)(search =>
                    {
                        search.OpenComponent<MudTextField<string>>(97);
                        search.AddComponentParameter(98, "Clearable", true);
                        // Clearing the search box reruns the search from page 0.
                        search.AddComponentParameter(99, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFilter));
                        search.AddComponentParameter(100, "Margin", Margin.Dense);
                        search.AddComponentParameter(101, "Label", languageContainerService.Keys["Search"]);
                        search.AddComponentParameter(102, "Variant", Variant.Outlined);
                        search.AddComponentParameter(103, "Adornment", Adornment.End);
                        search.AddComponentParameter(104, "AdornmentIcon", Icons.Material.Filled.Keyboard);
                        // The keyboard icon opens OnOpenKeyBoard, which only fills model.Filter.
                        search.AddComponentParameter(105, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOpenKeyBoard));
                        search.AddComponentParameter(106, "Value", model.Filter);
                        search.AddComponentParameter(107, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Filter = value));
                        search.CloseComponent();
                    }));
                    filters.CloseComponent();

                    // Date from
                    filters.OpenComponent<MudPaper>(109);
                    filters.AddComponentParameter(110, "Elevation", 0);
                    filters.AddComponentParameter(111, "Square", true);
                    filters.AddAttribute(112, "ChildContent", (RenderFragment)(from =>
                    {
                        from.OpenComponent<MudDatePicker>(113);
                        from.AddComponentParameter(114, "AutoClose", true);
                        // The from-picker's MaxDate is the chosen to-date and the to-picker's
                        // MinDate is the from-date, so the picked range cannot be reversed. A null
                        // bound leaves that side open.
                        from.AddComponentParameter(115, "MaxDate", model.ToDate);
                        from.AddComponentParameter(116, "PickerVariant", PickerVariant.Inline);
                        from.AddComponentParameter(117, "Margin", Margin.Dense);
                        from.AddComponentParameter(118, "For", (Expression<Func<DateTime?>>)(() => model.FromDate));
                        from.AddComponentParameter(119, "DateFormat", "MM/dd/yyyy");
                        from.AddComponentParameter(120, "Variant", Variant.Outlined);
                        from.AddComponentParameter(121, "Label", languageContainerService.Keys["DateFrom"]);
                        // Closing the picker runs OnFilter, so a date change searches from page 0
                        // without pressing Search.
                        from.AddComponentParameter(122, "PickerClosed", EventCallback.Factory.Create(this, OnFilter));
                        from.AddComponentParameter(123, "Date", model.FromDate);
                        from.AddComponentParameter(124, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => model.FromDate = value));
                        from.AddAttribute(125, "PickerActions", (RenderFragment<MudPicker<DateTime?>>)(pkFromContext => pickerActions =>
                        {
                            pickerActions.OpenComponent<MudButton>(126);
                            pickerActions.AddComponentParameter(127, "Variant", Variant.Text);
                            pickerActions.AddComponentParameter(128, "Class", "mr-auto align-self-start");
                            // Clears through the captured reference, which is set when the picker
                            // renders, before its actions can be shown.
                            pickerActions.AddComponentParameter(129, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _pickerFrom!.ClearAsync(true)));
                            pickerActions.AddAttribute(130, "ChildContent", (RenderFragment)(text => text.AddContent(131, "Clear")));
                            pickerActions.CloseComponent();
                        }));
                        from.AddComponentReferenceCapture(132, value => _pickerFrom = (MudDatePicker)value);
                        from.CloseComponent();
                    }));
                    filters.CloseComponent();

                    // Date to
                    filters.OpenComponent<MudPaper>(134);
                    filters.AddComponentParameter(135, "Elevation", 0);
                    filters.AddComponentParameter(136, "Square", true);
                    filters.AddAttribute(137, "ChildContent", (RenderFragment)(to =>
                    {
                        to.OpenComponent<MudDatePicker>(138);
                        to.AddComponentParameter(139, "AutoClose", true);
                        to.AddComponentParameter(140, "MinDate", model.FromDate);
                        to.AddComponentParameter(141, "PickerVariant", PickerVariant.Inline);
                        to.AddComponentParameter(142, "Margin", Margin.Dense);
                        to.AddComponentParameter(143, "For", (Expression<Func<DateTime?>>)(() => model.ToDate));
                        to.AddComponentParameter(144, "DateFormat", "MM/dd/yyyy");
                        to.AddComponentParameter(145, "Variant", Variant.Outlined);
                        to.AddComponentParameter(146, "Label", languageContainerService.Keys["DateTo"]);
                        // Same behaviour as the from-picker: closing the picker reruns the search
                        // from page 0.
                        to.AddComponentParameter(147, "PickerClosed", EventCallback.Factory.Create(this, OnFilter));
                        to.AddComponentParameter(148, "Date", model.ToDate);
                        to.AddComponentParameter(149, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => model.ToDate = value));
                        to.AddAttribute(150, "PickerActions", (RenderFragment<MudPicker<DateTime?>>)(pkToContext => pickerActions =>
                        {
                            pickerActions.OpenComponent<MudButton>(151);
                            pickerActions.AddComponentParameter(152, "Variant", Variant.Text);
                            pickerActions.AddComponentParameter(153, "Class", "mr-auto align-self-start");
                            pickerActions.AddComponentParameter(154, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _pickerTo!.ClearAsync(true)));
                            pickerActions.AddAttribute(155, "ChildContent", (RenderFragment)(text => text.AddContent(156, "Clear")));
                            pickerActions.CloseComponent();
                        }));
                        to.AddComponentReferenceCapture(157, value => _pickerTo = (MudDatePicker)value);
                        to.CloseComponent();
                    }));
                    filters.CloseComponent();

                    // Search button
                    filters.OpenComponent<MudPaper>(159);
                    filters.AddComponentParameter(160, "Elevation", 0);
                    filters.AddComponentParameter(161, "Square", true);
                    filters.AddAttribute(162, "ChildContent", (RenderFragment)(searchButton =>
                    {
                        searchButton.OpenComponent<MudButton>(163);
                        searchButton.AddComponentParameter(164, "Variant", Variant.Filled);
                        searchButton.AddComponentParameter(165, "Size", Size.Large);
                        searchButton.AddComponentParameter(166, "Color", Color.Warning);
                        searchButton.AddComponentParameter(167, "StartIcon", Icons.Material.Filled.Search);
                        searchButton.AddComponentParameter(168, "FullWidth", false);
                        // Searches from page 0 with the current text and dates.
                        searchButton.AddComponentParameter(169, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFilter));
                        searchButton.AddAttribute(170, "ChildContent", (RenderFragment)(text => text.AddContent(171, "Search")));
                        searchButton.CloseComponent();
                    }));
                    filters.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));

            table.AddAttribute(172, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(173);
                header.AddAttribute(174, "ChildContent", (RenderFragment)(text => text.AddContent(175, languageContainerService.Keys["Number"])));
                header.CloseComponent();

                header.OpenComponent<MudTh>(177);
                header.AddAttribute(178, "ChildContent", (RenderFragment)(text => text.AddContent(179, languageContainerService.Keys["Date"])));
                header.CloseComponent();

                header.OpenComponent<MudTh>(181);
                header.AddAttribute(182, "ChildContent", (RenderFragment)(text => text.AddContent(183, languageContainerService.Keys["Status"])));
                header.CloseComponent();

                header.OpenComponent<MudTh>(185);
                header.AddAttribute(186, "ChildContent", (RenderFragment)(text => text.AddContent(187, languageContainerService.Keys["Customer"])));
                header.CloseComponent();

                header.OpenComponent<MudTh>(189);
                header.AddAttribute(190, "ChildContent", (RenderFragment)(text => text.AddContent(191, languageContainerService.Keys["Type"])));
                header.CloseComponent();

                header.OpenComponent<MudTh>(193);
                header.AddAttribute(194, "ChildContent", (RenderFragment)(text => text.AddContent(195, languageContainerService.Keys["PaymentType"])));
                header.CloseComponent();

                header.OpenComponent<MudTh>(197);
                header.AddAttribute(198, "ChildContent", (RenderFragment)(text => text.AddContent(199, languageContainerService.Keys["Total"])));
                header.CloseComponent();
            }));

            table.AddAttribute(200, "RowTemplate", (RenderFragment<OrderDTOMini>)(contextData => row =>
            {
                row.OpenComponent<MudTd>(201);
                row.AddComponentParameter(202, "DataLabel", languageContainerService.Keys["Number"]);
                row.AddAttribute(203, "ChildContent", (RenderFragment)(cell => cell.AddContent(204, contextData.OrderNumber)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(206);
                row.AddComponentParameter(207, "DataLabel", languageContainerService.Keys["Date"]);
                // CreatedDate is shown as month/day/two-digit year with 12-hour time and AM/PM.
                row.AddAttribute(208, "ChildContent", (RenderFragment)(cell => cell.AddContent(209, contextData.CreatedDate.ToString("MM/dd/yy hh:mm tt"))));
                row.CloseComponent();

                row.OpenComponent<MudTd>(211);
                row.AddComponentParameter(212, "DataLabel", languageContainerService.Keys["Status"]);
                row.AddAttribute(213, "ChildContent", (RenderFragment)(cell => cell.AddContent(214, ShareLibrary.Helper.GetDescription(contextData.Status))));
                row.CloseComponent();

                row.OpenComponent<MudTd>(216);
                row.AddComponentParameter(217, "DataLabel", languageContainerService.Keys["Customer"]);
                // The Customer column shows the delivery person's name and stays empty when there
                // is none.
                row.AddAttribute(218, "ChildContent", (RenderFragment)(cell => cell.AddContent(219, contextData.DeliveryPerson?.FullName)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(221);
                row.AddComponentParameter(222, "DataLabel", languageContainerService.Keys["Type"]);
                row.AddAttribute(223, "ChildContent", (RenderFragment)(cell => cell.AddContent(224, ShareLibrary.Helper.GetDescription(contextData.OrderType))));
                row.CloseComponent();

                row.OpenComponent<MudTd>(226);
                row.AddComponentParameter(227, "DataLabel", languageContainerService.Keys["PaymentType"]);
                row.AddAttribute(228, "ChildContent", (RenderFragment)(cell => cell.AddContent(229, contextData.PaymentsType)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(231);
                row.AddComponentParameter(232, "DataLabel", languageContainerService.Keys["Total"]);
                // Formatted as currency with two decimals in the current culture; for example,
                // 12.5 renders as $12.50 under en-US.
                row.AddAttribute(233, "ChildContent", (RenderFragment)(cell => cell.AddContent(234, contextData.TotalAmt.ToString("C2"))));
                row.CloseComponent();
            }));

            // Shown by the table when Ldata has no rows.
            table.AddAttribute(235, "NoRecordsContent", (RenderFragment)(noRecords =>
            {
                noRecords.OpenComponent<MudText>(236);
                noRecords.AddAttribute(237, "ChildContent", (RenderFragment)(text => text.AddContent(238, languageContainerService.Keys["NoElementsFounds"])));
                noRecords.CloseComponent();
            }));

            table.AddAttribute(239, "LoadingContent", (RenderFragment)(loading =>
            {
                loading.OpenComponent<MudText>(240);
                loading.AddAttribute(241, "ChildContent", (RenderFragment)(text => text.AddContent(242, languageContainerService.Keys["Loading"])));
                loading.CloseComponent();
            }));

            // Keeps a reference to the rendered table in tableData.
            table.AddComponentReferenceCapture(243, value => tableData = (MudTable<OrderDTOMini>)value);
            table.CloseComponent();
        }
    }
}
