/*
 * Shows one order on the kitchen display, loaded from the route id, and lets staff move it through
 * its statuses, print its documents and go back to the board. OnInitializedAsync calls FetchData
 * to fill orderData, and every computed list, label and rendered element is rebuilt from that
 * single field each time it is read. Each action replaces orderData with what the order services
 * return. After a status change the page either reloads the order, when the new status is
 * Preparing, or navigates back to the board. Item rows toggle their Ready flag only in memory, and
 * those flags reach the server when the order is next sent by PrintLabels or ContinueOrderFlow.
 * The markup is built by hand in BuildRenderTree with MudBlazor components and fixed sequence
 * numbers.
 */
using DBModel;
using DBModel.Enums;
using DBModel.Helper;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Components.Components;
using Pos.Components.Layout.KDS;
using AKSoftware.Localization.MultiLanguages;
using System.Timers;
using ShareServices.ClientServices;
using Pos.Services;

namespace Pos.Components.Pages.KDS;

/// <summary>
/// Routed at /kds/order/{id}. The id segment arrives as text and is parsed as a Guid only inside
/// FetchData.
/// </summary>
[LayoutAttribute(typeof(MainLayout))]
[Route("/kds/order/{id}")]
public class OrderDetail : ComponentBase, IDisposable
{

    #region DI
    /// <summary>
    /// Provides ShowHideLoading. The flow methods call it twice, once before the service call and
    /// again in a finally block, so each first call is paired with a second one even when the
    /// service throws.
    /// </summary>
    [CascadingParameter]
    public Layout.BlankLayout layout { get; set; }
    /// <summary>
    /// Must be Guid text. An empty value skips the lookup, and text that is not a Guid makes
    /// Guid.Parse throw; both cases end in navigation back to ./kds.
    /// </summary>
    [Parameter] public string id { get; set; }
    [Inject] IDialogService dialogService { get; set; }
    [Inject] IJSRuntime jsRuntime { get; set; }
    [Inject] NavigationManager navigationManager { get; set; }
    [Inject] ILanguageContainerService languageContainerService { get; set; }
    [Inject] ISnackbar snackbar { get; set; }
    [Inject] IConfiguration config { get; set; }
    [Inject] private IOrderService orderService { get; set; }
    [Inject] private IPrintDocumentsService printDocumentsService { get; set; }
    [Inject] private IOrderProcessService orderProcessService { get; set; }
    #endregion DI

    /// <summary>
    /// Stays null until FetchData succeeds, and while it is null BuildRenderTree draws only the
    /// empty root div. SaveAsync, ContinueOrderFlow and BackOrderFlow each replace it with their
    /// return value.
    /// </summary>
    public OrderDTO? orderData { get; set; }

    // KDS items: all output items filtered by visibility rules
    public List<OrderItemDTO> KdsItems =>
        orderData?.Items?
            .Where(i => KdsVisibilityRules.IsVisible(orderData.OrderType, i))
            .ToList() ?? new();

    // When prepared items are hidden (order still in preparation), show them in a separate collapsed section.
    // When order is ready/done (status >= 6), show all items together.
    private bool HidePrepared => orderData != null && (int)orderData.Status < (int)OrderStatus.Delivery;
    /// <summary>
    /// While HidePrepared is true this holds the visible items that are not Ready; otherwise it
    /// holds every visible item. It is recomputed on each access, so a Ready toggle moves a row on
    /// the next render with no extra bookkeeping. Example: with 5 visible items, 2 of them Ready,
    /// and status Preparing, this gives 3 items and PreparedItems gives 2; once the status reaches
    /// Delivery this gives all 5 and PreparedItems gives 0.
    /// </summary>
    private List<OrderItemDTO> PendingItems =>
        HidePrepared ? KdsItems.Where(x => !x.Ready).ToList() : KdsItems;
    /// <summary>
    /// Empty whenever HidePrepared is false, which keeps RenderItemsPanel from drawing the
    /// collapsed prepared section.
    /// </summary>
    private List<OrderItemDTO> PreparedItems =>
        HidePrepared ? KdsItems.Where(x => x.Ready).ToList() : new();

    /// <summary>
    /// Text for the button that advances the order, or null for any other status, which hides the
    /// button. The guarded Ready arm must stay above the plain Ready arm: Ready on a non-delivery
    /// order reads ConfirmPickup, and Ready on a delivery order falls through to OutForDelivery.
    /// </summary>
    private string? FlowButtonLabel => orderData?.Status switch
    {
        OrderStatus.Pending or OrderStatus.Accept => languageContainerService.Keys["StartPreparation"],
        OrderStatus.Preparing => languageContainerService.Keys["ReadyForPickup"],
        OrderStatus.Ready when orderData.OrderType != OrderType.Delivery => languageContainerService.Keys["ConfirmPickup"],
        OrderStatus.Ready => languageContainerService.Keys["OutForDelivery"],
        OrderStatus.Delivery => languageContainerService.Keys["ConfirmDelivery"],
        _ => null,
    };

    /// <summary>
    /// Puts the count in front of a singular or plural word. Example: 1 gives "1 " plus the Item
    /// key, while 0 or 3 use the Items key.
    /// </summary>
    private string ItemsLabel(int n) =>
        $"{n} {(n == 1 ? languageContainerService.Keys["Item"] : languageContainerService.Keys["Items"])}";

    /// <summary>
    /// Returns only the word. RenderItemsPanel adds the numbers itself and passes the total visible
    /// count, not the pending count, to pick singular or plural.
    /// </summary>
    private string PendingLabel(int n) =>
        n == 1 ? languageContainerService.Keys["ItemPending"] : languageContainerService.Keys["ItemsPending"];

    /// <summary>
    /// If rendering happens while FetchData is still awaiting the service, orderData is null and
    /// only the empty root div appears.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await FetchData();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Loads the order for id and sends the user back to the board when there is no id, when the
    /// service returns null, or when anything throws, including an id that is not in Guid form. It
    /// always ends by asking for a re-render unless the component has been disposed. The flow
    /// methods call it again after a transition that leaves the order in Preparing.
    /// </summary>
    private async Task FetchData()
    {
        try
        {
            // When id is empty, orderData keeps its current value. On the first load that value is
            // null, so the check below navigates away.
            if (!string.IsNullOrEmpty(id))
            {
                orderData = await orderService.GetAsync(Guid.Parse(id));
            }

            if (orderData == null)
            {
                // The relative "./kds" is resolved against the app base URI, which makes it the
                // board page.
                navigationManager.NavigateTo("./kds");
            }
        }
        catch (Exception ex)
        {
            navigationManager.NavigateTo("./kds");
        }
        finally
        {
            try
            {
                // The component may already be torn down, for example after the navigation above,
                // by the time the await finishes. InvokeAsync runs StateHasChanged on the
                // renderer's dispatcher. Failures at this point are ignored.
                if (!disposed)
                    await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {

            }
        }
    }

    /// <summary>
    /// Chooses the receipt by status. Any status up to and including Preparing prints the variant
    /// without totals, and later statuses print the full receipt. A failed result shows its Error
    /// text in the info dialog, and an exception shows its message.
    /// </summary>
    private async Task PrintOrder()
    {
        try
        {
            if (orderData == null) return;
            var result = orderData.Status <= OrderStatus.Preparing
                ? await printDocumentsService.PrintOrderReceiptNoTotals(orderData.Id)
                : await printDocumentsService.PrintOrderReceipt(orderData.Id);
            if (!result.Success)
                await ShowInfoAsync(result.Error!);
        }
        catch (Exception ex)
        {
            await ShowInfoAsync(ex.Message);
        }
    }

    /// <summary>
    /// Refuses to print when no visible item is marked Ready. Otherwise it saves the in-memory
    /// order first, including Ready flags toggled by OnSelectItem, because the label print call
    /// receives only the order Id. orderData is then replaced by the saved copy.
    /// </summary>
    private async Task PrintLabels()
    {
        try
        {
            if (orderData == null) return;
            if (!KdsItems.Any(x => x.Ready))
            {
                await ShowInfoAsync(languageContainerService.Keys["NoLabelsInOrder"]);
                return;
            }
            orderData = await orderService.SaveAsync(orderData);
            var result = await printDocumentsService.PrintSelectedLabelsReceipt(orderData.Id);
            if (!result.Success)
                await ShowInfoAsync(result.Error!);
        }
        catch (Exception ex)
        {
            await ShowInfoAsync(ex.Message);
        }
    }

    /// <summary>
    /// Checks every item, not only the ones visible on the KDS, for a VirtualPrinterId, and stops
    /// with a message when none has one. A failed print result also shows the
    /// printer-not-configured message rather than the result's own error.
    /// </summary>
    private async Task SendToKitchen()
    {
        try
        {
            if (orderData == null) return;
            if (!(orderData.Items?.Any(x => x.VirtualPrinterId.HasValue) ?? false))
            {
                await ShowInfoAsync(languageContainerService.Keys["KitchenPrinterNotConfigured"]);
                return;
            }
            var result = await printDocumentsService.PrintKitchenProducts(orderData);
            if (!result.Success)
                await ShowInfoAsync(languageContainerService.Keys["KitchenPrinterNotConfigured"]);
        }
        catch (Exception ex)
        {
            await ShowInfoAsync(ex.Message);
        }
    }

    /// <summary>
    /// Asks for confirmation and then hands the order to orderProcessService for its next status. A
    /// result in Preparing reloads the page data; any other result, including null, navigates back
    /// to the board without a full reload.
    /// </summary>
    private async Task ContinueOrderFlow()
    {
        try
        {
            // The warning text appears only in Preparing while some visible item is not Ready.
            // Example: status Preparing with 1 of 4 items unready shows the warning; status Ready
            // shows the generic question.
            string text = orderData == null
                ? ""
                : orderData.Status == OrderStatus.Preparing && KdsItems.Any(x => !x.Ready)
                    ? "This order contains products that are not ready yet. Are you sure you want to continue?"
                    : "Are you sure you want to continue with the order cycle?";

            // The null check comes first, so no dialog opens when there is no order. A cancelled
            // dialog returns before the loading indicator is touched.
            if (orderData == null || !await ConfirmAsync(text))
                return;

            await layout.ShowHideLoading();

            try
            {
                // A Pending order is sent as Accept. Any other status is sent unchanged, and the
                // service decides the next one.
                orderData.Status = orderData.Status == OrderStatus.Pending ? OrderStatus.Accept : orderData.Status;
                orderData = await orderProcessService.ContinueOrderFlow(orderData);
                // A null result does not equal Preparing, so it takes the navigation branch.
                if (orderData?.Status == OrderStatus.Preparing)
                {
                    await this.FetchData();
                }
                else
                    navigationManager.NavigateTo("./kds", false);
            }
            catch (Exception ex)
            {
                // Service errors appear as a snackbar, and the finally block below still makes the
                // second ShowHideLoading call.
                snackbar.Add(ex.Message, Severity.Error);
            }
            finally
            {
                await layout.ShowHideLoading();
            }
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// Sends the order back one status through orderProcessService, then reloads or leaves for the
    /// board using the same rule as ContinueOrderFlow.
    /// </summary>
    private async Task BackOrderFlow()
    {
        try
        {
            // Going back is blocked in Preparing. RenderOrderPanel only shows the back button for
            // Ready and for statuses above Ready up to Delivery.
            if (orderData != null && orderData.Status != OrderStatus.Preparing &&
                await ConfirmAsync("Are you sure you want to return the order to the previous status?"))
            {
                await layout.ShowHideLoading();

                try
                {
                    orderData = await orderProcessService.BackOrderFlow(orderData);
                    if (orderData?.Status == OrderStatus.Preparing)
                    {
                        await this.FetchData();
                    }
                    else
                        navigationManager.NavigateTo("./kds", false);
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
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// Returns to the board column for the current status. The status's position in
    /// Board.BoardStatuses becomes the path index; for example, a status at index 2 goes to
    /// ./kds/2. A status that is not in the array, or no order, goes to plain ./kds. The second
    /// argument forces a full page load.
    /// </summary>
    private async Task Close()
    {
        int index = orderData != null ? Array.IndexOf(Board.BoardStatuses, orderData.Status) : -1;
        navigationManager.NavigateTo(index >= 0 ? $"./kds/{index}" : "./kds", true);
    }

    // Toggle ready-state of an item while the order is in preparation (moves it between pending and prepared sections)
    private async Task OnSelectItem(OrderItemDTO data)
    {
        try
        {
            // Clicks count only in Preparing; in any other status they change nothing. The flag
            // lives only in orderData until that object is sent to SaveAsync or ContinueOrderFlow.
            if (orderData?.Status == OrderStatus.Preparing)
                data.Ready = !data.Ready;
        }
        catch (Exception ex) { }
    }

    #region Dialogs helpers
    /// <summary>
    /// Returns true unless the dialog result reports Canceled, so a null result counts as
    /// confirmed. Because BackdropClick is false, the dialog can only be closed with its buttons.
    /// </summary>
    private async Task<bool> ConfirmAsync(string text)
    {
        DialogParameters<ConfirmationDialog> parameters = new()
        {
            { x => x.ContentText, text },
            { x => x.ButtonText, languageContainerService.Keys["Accept"] },
            { x => x.Color, Color.Error }
        };
        DialogOptions options = new()
        {
            CloseButton = true,
            MaxWidth = MaxWidth.Small,
            FullWidth = true,
            BackdropClick = false
        };

        var dialog = await dialogService.ShowAsync<ConfirmationDialog>(languageContainerService.Keys["Confirmation"], parameters, options);
        var result = await dialog.Result;
        return !(result?.Canceled ?? false);
    }
    /// <summary>
    /// Waits for the dialog to close, so callers resume only after the user dismisses the message.
    /// </summary>
    private async Task ShowInfoAsync(string text)
    {
        DialogParameters<InfoDialog> parameters = new()
        {
            { x => x.ContentText, text },
            { x => x.ButtonText, languageContainerService.Keys["Accept"] },
            { x => x.Color, Color.Error }
        };
        DialogOptions options = new()
        {
            CloseButton = true,
            MaxWidth = MaxWidth.Small,
            FullWidth = true,
            BackdropClick = false
        };
        var dialog = await dialogService.ShowAsync<InfoDialog>(languageContainerService.Keys["Information"], parameters, options);
        await dialog.Result;
    }
    #endregion

    #region Cleanup
    /// <summary>
    /// Set only by Dispose and read by FetchData before it asks for a re-render.
    /// </summary>
    bool disposed;
    public void Dispose()
    {
        this.disposed = true;
    }
    #endregion

    #region Layout
    /// <summary>
    /// Always emits the root div and adds the two-column grid only when an order is loaded. On md
    /// screens the items column takes 9 of 12 units and the info column takes 3; on xs screens each
    /// takes the full width. Each nested RenderFragment has its own sequence space, so the literal
    /// numbers only need to be stable and rising within one builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "kds-od-root");
        if (orderData != null)
        {
            builder.OpenComponent<MudGrid>(2);
            builder.AddComponentParameter(3, "Style", "margin:0;padding:0;");
            builder.AddComponentParameter(4, "Class", "kds-od-grid");
            builder.AddComponentParameter(5, "Spacing", 2);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(grid =>
            {
                // Items column
                grid.OpenComponent<MudItem>(7);
                grid.AddComponentParameter(8, "xs", 12);
                grid.AddComponentParameter(9, "md", 9);
                grid.AddComponentParameter(10, "Class", "kds-od-col");
                grid.AddComponentParameter(11, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<MudPaper>(12);
                    column.AddComponentParameter(13, "Elevation", 3);
                    column.AddComponentParameter(14, "Style", "flex:1;display:flex;flex-direction:column;overflow:hidden;border-radius:10px;");
                    column.AddComponentParameter(15, "ChildContent", (RenderFragment)RenderItemsPanel);
                    column.CloseComponent();
                }));
                grid.CloseComponent();

                // Order info and actions column
                grid.OpenComponent<MudItem>(71);
                grid.AddComponentParameter(72, "xs", 12);
                grid.AddComponentParameter(73, "md", 3);
                grid.AddComponentParameter(74, "Class", "kds-od-col");
                grid.AddComponentParameter(75, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<MudPaper>(76);
                    column.AddComponentParameter(77, "Elevation", 3);
                    column.AddComponentParameter(78, "Style", "flex:1;display:flex;flex-direction:column;overflow-y:auto;border-radius:10px;padding:12px;");
                    column.AddComponentParameter(79, "ChildContent", (RenderFragment)RenderOrderPanel);
                    column.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the items column from top to bottom: a count header, a scroll area with the pending
    /// list and the collapsed prepared section, and an optional note footer. It reads orderData
    /// without a null check because BuildRenderTree calls it only inside its non-null branch.
    /// Header example: with prepared items hidden, 3 pending and 5 visible, it reads "3 of 5"
    /// followed by the ItemsPending text; otherwise it reads something like "5 Items".
    /// </summary>
    private void RenderItemsPanel(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "style", "padding:10px 16px;border-bottom:1px solid var(--mud-palette-divider);flex-shrink:0;");
        builder.OpenComponent<MudText>(18);
        builder.AddComponentParameter(19, "Align", Align.Center);
        builder.AddComponentParameter(20, "Typo", Typo.h6);
        builder.AddComponentParameter(21, "Style", "font-weight:700;");
        builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(text =>
            text.AddContent(23, HidePrepared
                ? $"{PendingItems.Count} of {KdsItems.Count} {PendingLabel(KdsItems.Count)}"
                : ItemsLabel(KdsItems.Count))));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "kds-od-scroll");
        // The empty-state message is added in addition to the list; the list below is still opened
        // and simply gets no rows.
        if (KdsItems.Count == 0)
        {
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "style", "display:flex; flex-direction:column; align-items:center; padding:40px 16px;");
            builder.OpenComponent<MudIcon>(29);
            builder.AddComponentParameter(30, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18.98 17H2v2h20v-2zM21 16c-.27-4.07-3.25-7.4-7.16-8.21.1-.24.16-.51.16-.79 0-1.1-.9-2-2-2s-2 .9-2 2c0 .28.06.55.16.79C6.25 8.6 3.27 11.93 3 16h18zm-9-6.42c2.95 0 5.47 1.83 6.5 4.41h-13c1.03-2.58 3.55-4.41 6.5-4.41z\"/>");
            builder.AddComponentParameter(31, "Style", "font-size:3rem; opacity:0.4;");
            builder.CloseComponent();
            builder.OpenComponent<MudText>(33);
            builder.AddComponentParameter(34, "Typo", Typo.body1);
            builder.AddComponentParameter(35, "Class", "mt-2");
            builder.AddComponentParameter(36, "Style", "opacity:0.6;");
            builder.AddComponentParameter(37, "ChildContent", (RenderFragment)(text => text.AddContent(38, languageContainerService.Keys["NoItemsForKitchen"])));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Each row is produced by the ItemRow fragment, and a fragment added this way keeps its
        // own sequence numbers.
        builder.OpenComponent<MudList<string>>(39);
        builder.AddComponentParameter(40, "Dense", true);
        builder.AddComponentParameter(41, "ChildContent", (RenderFragment)(list =>
        {
            foreach (var item in PendingItems)
                list.AddContent(42, ItemRow(item));
        }));
        builder.CloseComponent();

        // Appears only while prepared items are hidden and at least one is Ready. It starts
        // collapsed, and its title shows the count, for example PreparedItems (2).
        if (HidePrepared && PreparedItems.Count > 0)
        {
            builder.OpenComponent<MudExpansionPanels>(43);
            builder.AddComponentParameter(44, "Outlined", false);
            builder.AddComponentParameter(45, "Elevation", 0);
            builder.AddComponentParameter(46, "ChildContent", (RenderFragment)(panels =>
            {
                panels.OpenComponent<MudExpansionPanel>(47);
                panels.AddComponentParameter(48, "Expanded", false);
                panels.AddComponentParameter(49, "TitleContent",
                    TextContent($"{languageContainerService.Keys["PreparedItems"]} ({PreparedItems.Count})", Typo.body1, Color.Success, "font-weight:600;"));
                panels.AddComponentParameter(56, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<MudList<string>>(57);
                    panel.AddComponentParameter(58, "Dense", true);
                    panel.AddComponentParameter(59, "ChildContent", (RenderFragment)(list =>
                    {
                        foreach (var item in PreparedItems)
                            list.AddContent(60, ItemRow(item));
                    }));
                    panel.CloseComponent();
                }));
                panels.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();

        // Shown only when the order carries a note, as a bold localized label followed by the note
        // text.
        if (!string.IsNullOrEmpty(orderData.OrderNote))
        {
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "style", "padding:8px 16px;border-top:1px solid var(--mud-palette-divider);flex-shrink:0;");
            builder.OpenComponent<MudText>(63);
            builder.AddComponentParameter(64, "Typo", Typo.body2);
            builder.AddComponentParameter(65, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(66, "b");
                text.AddContent(67, languageContainerService.Keys["OrderNote"]);
                text.AddContent(68, ": ");
                text.CloseElement();
                text.AddContent(69, orderData.OrderNote);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Builds the info column from top to bottom: order detail rows, the order type and pickup
    /// time, a spacer, and the action buttons.
    /// </summary>
    private void RenderOrderPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(80);
        builder.AddComponentParameter(81, "Spacing", 1);
        builder.AddComponentParameter(82, "Class", "mb-3");
        builder.AddComponentParameter(83, "ChildContent", (RenderFragment)(details =>
        {
            // Each InfoRow call opens its own region, so the gaps between 84, 100, 115 and the
            // following numbers only need to keep the order rising; the helper numbers its inner
            // frames from 0.
            InfoRow(details, 84, $"{languageContainerService.Keys["Order"]} #:",
                TextContent(orderData.OrderNumber, Typo.h6, style: "font-weight:700;"));

            if (!string.IsNullOrWhiteSpace(orderData.IdentifierName))
            {
                // Dine-in orders label the identifier as Table; every other order type uses
                // Identification.
                var label = orderData.OrderType == OrderType.DineIn
                    ? languageContainerService.Keys["Table"]
                    : languageContainerService.Keys["Identification"];
                InfoRow(details, 100, $"{label}:", TextContent(orderData.IdentifierName, Typo.body1));
            }

            if (!string.IsNullOrWhiteSpace(orderData.DeliveryPerson?.FullName))
                InfoRow(details, 115, $"{languageContainerService.Keys["Customer"]}:", TextContent(orderData.DeliveryPerson?.FullName, Typo.body1));

            if (orderData.Server != null)
                InfoRow(details, 130, $"{languageContainerService.Keys["Server"]}:", TextContent(orderData.Server?.FullName, Typo.body1));

            // Shows the status's description text, not its enum name.
            InfoRow(details, 145, $"{languageContainerService.Keys["Status"]}:",
                TextContent(ShareLibrary.Helper.GetDescription(orderData.Status), Typo.body1, Color.Primary, "font-weight:700;"));

            if (orderData.PreparerPerson != null)
                InfoRow(details, 162, $"{languageContainerService.Keys["PreparedBy"]}:", TextContent(orderData.PreparerPerson?.FullName ?? "", Typo.body1));
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudStack>(178);
        builder.AddComponentParameter(179, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(180, "Spacing", 0);
        builder.AddComponentParameter(181, "Class", "mb-3");
        builder.AddComponentParameter(182, "ChildContent", (RenderFragment)(summary =>
        {
            summary.OpenComponent<MudText>(183);
            summary.AddComponentParameter(184, "Typo", Typo.h4);
            summary.AddComponentParameter(185, "Align", Align.Center);
            summary.AddComponentParameter(186, "Style", "font-weight:800;");
            summary.AddComponentParameter(187, "ChildContent", (RenderFragment)(text =>
                text.AddContent(188, ShareLibrary.Helper.GetDescription(orderData.OrderType))));
            summary.CloseComponent();

            summary.OpenComponent<MudText>(190);
            summary.AddComponentParameter(191, "Typo", Typo.h5);
            summary.AddComponentParameter(192, "Align", Align.Center);
            summary.AddComponentParameter(193, "Class", "kds-price");
            summary.AddComponentParameter(194, "ChildContent", (RenderFragment)(text =>
                text.AddContent(195, ShareLibrary.Helper.GetOrderTimeToPickup(orderData).ToString("MM/dd hh:mm tt"))));
            summary.CloseComponent();
        }));
        builder.CloseComponent();

        // This flex-grow spacer pushes the action buttons to the bottom of the column, because the
        // paper around it is a flex column.
        builder.AddMarkupContent(196, "<div style=\"flex:1;\"></div>");

        builder.OpenComponent<MudStack>(197);
        builder.AddComponentParameter(198, "Spacing", 2);
        builder.AddComponentParameter(199, "ChildContent", (RenderFragment)(actions =>
        {
            // The flow button appears only for statuses that FlowButtonLabel maps to text.
            if (!string.IsNullOrEmpty(FlowButtonLabel))
                ActionButton(actions, 200, Color.Primary, Variant.Filled, ContinueOrderFlow, FlowButtonLabel);

            // Ready offers BackToPreparation, and statuses above Ready up to and including
            // Delivery offer BackToReady. Every other status gets no back button.
            if (orderData.Status == OrderStatus.Ready)
                ActionButton(actions, 209, Color.Warning, Variant.Filled, BackOrderFlow, languageContainerService.Keys["BackToPreparation"]);
            else if (orderData.Status is > OrderStatus.Ready and <= OrderStatus.Delivery)
                ActionButton(actions, 218, Color.Warning, Variant.Filled, BackOrderFlow, languageContainerService.Keys["BackToReady"]);

            // The print and close buttons are added for every status.
            ActionButton(actions, 227, Color.Secondary, Variant.Filled, PrintLabels, languageContainerService.Keys["PrintLabels"]);
            ActionButton(actions, 237, Color.Secondary, Variant.Outlined, SendToKitchen, languageContainerService.Keys["PrintToKitchen"]);
            ActionButton(actions, 247, Color.Default, Variant.Filled, PrintOrder, languageContainerService.Keys["PrintOrder"]);
            ActionButton(actions, 257, Color.Default, Variant.Outlined, Close, languageContainerService.Keys["CloseOrder"]);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps any value in a MudText. Color and Style are set only when given, so MudText keeps its
    /// own defaults otherwise. The method is static because it uses no component state.
    /// </summary>
    private static RenderFragment TextContent(object? content, Typo typo, Color? color = null, string? style = null) => builder =>
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        if (color.HasValue)
            builder.AddComponentParameter(2, "Color", color.Value);
        if (style != null)
            builder.AddComponentParameter(3, "Style", style);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, content)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Builds a label-on-the-left, value-on-the-right row. The region lets the same helper run
    /// several times in one builder with its inner sequence numbers restarting at 0.
    /// </summary>
    private static void InfoRow(RenderTreeBuilder builder, int sequence, string label, RenderFragment value)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Justify", (Justify?)Justify.SpaceBetween);
        builder.AddComponentParameter(3, "Spacing", 1);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(row =>
        {
            row.AddContent(0, TextContent(label, Typo.body1));
            row.AddContent(1, value);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// EventCallback.Factory.Create ties the handler to this component, so Blazor re-renders the
    /// page after the returned Task completes. That re-render is how status and data changes made
    /// by the handlers become visible.
    /// </summary>
    private void ActionButton(RenderTreeBuilder builder, int sequence, Color color, Variant variant, Func<Task> onClick, string? text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Color", color);
        builder.AddComponentParameter(2, "Variant", variant);
        builder.AddComponentParameter(3, "FullWidth", true);
        builder.AddComponentParameter(4, "Size", Size.Large);
        builder.AddComponentParameter(5, "Class", "kds-action-btn");
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Draws one selected modifier as "- name" on the left and "QTY: n" on the right. The optional
    /// CSS class is applied only when one is passed.
    /// </summary>
    private static void ModifierRow(RenderTreeBuilder builder, int sequence, ModifierCustomDTO mod, string? cssClass)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Justify", (Justify?)Justify.SpaceBetween);
        builder.AddComponentParameter(3, "Spacing", 0);
        if (cssClass != null)
            builder.AddComponentParameter(4, "Class", cssClass);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<MudText>(0);
            row.AddComponentParameter(1, "Typo", Typo.caption);
            row.AddComponentParameter(2, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(0, "- ");
                text.AddContent(1, mod.Modifier.Name);
            }));
            row.CloseComponent();

            row.OpenComponent<MudText>(3);
            row.AddComponentParameter(4, "Typo", Typo.caption);
            row.AddComponentParameter(5, "Style", "font-weight:600;");
            row.AddComponentParameter(6, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(0, "QTY: ");
                text.AddContent(1, mod.Qty);
            }));
            row.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
    #endregion

    // Kitchen-style item row: image, name, qty, modifiers and notes
    private RenderFragment<OrderItemDTO> ItemRow => data => builder =>
    {
        // Clicking a row goes through OnSelectItem, which toggles Ready only in Preparing. A Ready
        // row gets a success-colored left border, and other rows get a transparent border of the
        // same width so their content lines up.
        builder.OpenComponent<MudListItem<string>>(267);
        builder.AddComponentParameter(268, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSelectItem(data)));
        builder.AddComponentParameter(269, "Style", data.Ready ? "border-left:4px solid var(--mud-palette-success);" : "border-left:4px solid transparent;");
        builder.AddComponentParameter(270, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudGrid>(271);
            item.AddComponentParameter(272, "Style", "padding:0!important;");
            item.AddComponentParameter(273, "Spacing", 1);
            item.AddComponentParameter(274, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(275);
                grid.AddComponentParameter(276, "xs", 3);
                grid.AddComponentParameter(277, "ChildContent", (RenderFragment)(image =>
                {
                    image.OpenComponent<MudImage>(278);
                    // Uses the product picture only when its attachment reports HasPicture; any
                    // missing product, attachment or picture falls back to the local placeholder
                    // image.
                    image.AddComponentParameter(279, "Src", data.Product?.Attachment?.HasPicture == true ? data.Product.Attachment.FullUrl : "./img/no-image.jpg");
                    image.AddComponentParameter(280, "Alt", "product");
                    image.AddComponentParameter(281, "Fluid", true);
                    image.AddComponentParameter(282, "Style", "border-radius:6px;max-height:100px;");
                    image.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(284);
                grid.AddComponentParameter(285, "xs", 9);
                grid.AddComponentParameter(286, "ChildContent", (RenderFragment)(column => RenderItemDetails(column, data)));
                grid.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        // A divider follows every row, including the last one in each list.
        builder.OpenComponent<MudDivider>(372);
        builder.CloseComponent();
    };

    /// <summary>
    /// Builds the right side of an item row: the name, the quantity, an optional customer line
    /// taken from the product's LabelName, and the special instructions. Below these come one
    /// accordion panel per selected sub-product and then the product's own selected modifiers.
    /// </summary>
    private void RenderItemDetails(RenderTreeBuilder builder, OrderItemDTO data)
    {
        builder.OpenComponent<MudStack>(287);
        builder.AddComponentParameter(288, "Spacing", 0);
        builder.AddComponentParameter(289, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudText>(290);
            stack.AddComponentParameter(291, "Typo", Typo.body1);
            stack.AddComponentParameter(292, "Style", "font-weight:600;");
            stack.AddComponentParameter(293, "ChildContent", (RenderFragment)(text => text.AddContent(294, data.Product?.Name)));
            stack.CloseComponent();

            stack.OpenComponent<MudText>(296);
            stack.AddComponentParameter(297, "Typo", Typo.body2);
            stack.AddComponentParameter(298, "Color", Color.Secondary);
            stack.AddComponentParameter(299, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(300, "QTY: ");
                // The "0.##" format drops trailing zeros and keeps at most two decimals. Examples:
                // 2 gives "2", 1.5 gives "1.5", and 0.333 gives "0.33".
                text.AddContent(301, data.Qty.ToString("0.##"));
            }));
            stack.CloseComponent();

            if (!string.IsNullOrEmpty(data.Product?.LabelName))
            {
                stack.OpenComponent<MudText>(302);
                stack.AddComponentParameter(303, "Typo", Typo.body2);
                stack.AddComponentParameter(304, "ChildContent", (RenderFragment)(text =>
                {
                    text.OpenElement(305, "b");
                    text.AddContent(306, languageContainerService.Keys["Customer"]);
                    text.AddContent(307, ": ");
                    text.CloseElement();
                    text.AddContent(308, data.Product.LabelName);
                }));
                stack.CloseComponent();
            }
            if (!string.IsNullOrEmpty(data.SpecialInstructions))
            {
                stack.OpenComponent<MudText>(309);
                stack.AddComponentParameter(310, "Typo", Typo.body2);
                stack.AddComponentParameter(311, "Color", Color.Warning);
                stack.AddComponentParameter(312, "ChildContent", (RenderFragment)(text =>
                {
                    // The bold prefix is fixed markup, while the instructions are added as text
                    // content, so they are HTML-encoded rather than parsed.
                    text.AddMarkupContent(313, "<b>Note: </b>");
                    text.AddContent(314, data.SpecialInstructions);
                }));
                stack.CloseComponent();
            }
        }));
        builder.CloseComponent();

        // Sub products (accordion like kitchen)
        if (data.Product?.SelectedSubProducts?.Count() > 0)
        {
            // One panel per selected sub-product, titled with the sub-product name and holding its
            // note and selected modifiers. Every panel starts collapsed.
            builder.OpenComponent<MudExpansionPanels>(315);
            builder.AddComponentParameter(316, "Outlined", false);
            builder.AddComponentParameter(317, "Elevation", 0);
            builder.AddComponentParameter(318, "Class", "mt-1");
            builder.AddComponentParameter(319, "ChildContent", (RenderFragment)(panels =>
            {
                foreach (var subProd in data.Product.SelectedSubProducts)
                {
                    panels.OpenComponent<MudExpansionPanel>(320);
                    panels.AddComponentParameter(321, "Style", "background-color:transparent;");
                    panels.AddComponentParameter(322, "Class", "pa-0");
                    panels.AddComponentParameter(323, "TitleContent",
                        TextContent(subProd.SelectedSubProduct?.SubProduct?.Name, Typo.body2, style: "font-weight:600;"));
                    panels.AddComponentParameter(329, "ChildContent", (RenderFragment)(panel =>
                    {
                        if (!string.IsNullOrEmpty(subProd.SelectedSubProduct?.SpecialInstructions))
                        {
                            panel.OpenComponent<MudText>(330);
                            panel.AddComponentParameter(331, "Typo", Typo.caption);
                            panel.AddComponentParameter(332, "Color", Color.Warning);
                            panel.AddComponentParameter(333, "ChildContent", (RenderFragment)(text =>
                            {
                                text.AddMarkupContent(334, "<b>Note: </b>");
                                text.AddContent(335, subProd.SelectedSubProduct?.SpecialInstructions);
                            }));
                            panel.CloseComponent();
                        }
                        // When the chain hits null, the comparison with 0 is false, so
                        // sub-products with no groups or no selected modifiers get no rows. Only
                        // groups that have at least one selected modifier are walked, and only
                        // their selected modifiers are drawn.
                        if (subProd.SelectedSubProduct?.SubProduct?.ModifiersGroups?.Where(x => x.ModifiersGroup?.CustomModifiers?.Any(m => m.Selected) == true)?.Count() > 0)
                        {
                            foreach (var prodModGroup in subProd.SelectedSubProduct?.SubProduct?.ModifiersGroups
                                         .Where(x => x.ModifiersGroup.CustomModifiers.Any(m => m.Selected)) ?? [])
                            {
                                foreach (var mod in prodModGroup.ModifiersGroup.CustomModifiers.Where(x => x.Selected))
                                {
                                    // Reusing sequence 336 inside the loop is fine here, because
                                    // each ModifierRow opens a region that isolates its frames.
                                    ModifierRow(panel, 336, mod, null);
                                }
                            }
                        }
                    }));
                    panels.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        // Product modifiers
        if (data.Product?.ModifiersGroups?.Where(x => x.ModifiersGroup?.CustomModifiers?.Any(m => m.Selected) == true)?.Count() > 0)
        {
            // Product-level groups are sorted by ShowOrder before filtering, so modifiers appear
            // in group display order. Each group's selected modifiers keep their stored order.
            foreach (var prodModGroup in data.Product.ModifiersGroups.OrderBy(x => x.ShowOrder)
                         .Where(x => x.ModifiersGroup?.CustomModifiers?.Any(m => m.Selected) == true))
            {
                foreach (var mod in prodModGroup.ModifiersGroup.CustomModifiers.Where(x => x.Selected))
                {
                    ModifierRow(builder, 353, mod, "mt-0");
                }
            }
        }
    }
}
