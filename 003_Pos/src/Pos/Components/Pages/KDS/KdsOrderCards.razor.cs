/*
 * Shows the kitchen display's orders for one order status as a grid of clickable cards, with a
 * pager underneath. On initialization it subscribes to three order notification events, starts the
 * SignalR connection and loads the first page. Every load goes through FetchData, which a one-slot
 * semaphore runs one at a time. FetchData fills the shared model and copies its total back to the
 * tab panel. Notifications reset the view to page 0 and reload it. Rendering is built by hand in
 * BuildRenderTree, with the AddRow and AddText helpers wrapping each piece in its own region.
 */
using System;
using System.Data.Common;
using System.Runtime.InteropServices.JavaScript;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using Blazored.LocalStorage;
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Newtonsoft.Json;
using Pos.Components.Components;
using Pos.Services;
using ShareLibrary;
using ShareServices.ClientServices;

namespace Pos.Components.Pages.KDS;

public class KdsOrderCards : ComponentBase, IDisposable
{
    /// <summary>
    /// Supplied by the parent tab. Its OrderStatus is the single status this grid filters on, and
    /// FetchData writes the found count back into its Total.
    /// </summary>
    [Parameter] public OrdersTabPanelsModel tabPanelModel { get; set; } = default!;

    [Inject] private IDialogService dialogService { get; set; } = default!;
    [Inject] private IJSRuntime jsRuntime { get; set; } = default!;
    [Inject] private NavigationManager navigationManager { get; set; } = default!;
    [Inject] private ILanguageContainerService languageContainerService { get; set; } = default!;
    [Inject] private ISnackbar snackbar { get; set; } = default!;
    [Inject] IConfiguration config { get; set; } = default!;
    [Inject] private IOrderService service { get; set; } = default!;
    [Inject] private ISignalRNotificationsService signalRNotificationsService { get; set; } = default!;
    [Inject] private INotificationService notificationService { get; set; } = default!;
    [Inject] private IStationSettingsService stationSettingsService { get; set; } = default!;
    /// <summary>
    /// Loaded once on the first fetch and then reused. Its order types and location narrow every
    /// search.
    /// </summary>
    StationSettingsTB? stationSettings { get; set; }
    [Inject] private IUserAuthenticationService userAuthenticationService { get; set; } = default!;
    /// <summary>
    /// The logged-in user, loaded once. OnOrderSelect compares its UserId with an order's preparer.
    /// </summary>
    UserAuthenticationTB? userlogged { get; set; }

    /// <summary>
    /// Set by Dispose. FetchData checks it on entry and again before re-rendering.
    /// </summary>
    private bool disposed = false;
    /// <summary>
    /// A semaphore with one slot, so overlapping fetch requests run one after another instead of
    /// writing to the model at the same time.
    /// </summary>
    private readonly SemaphoreSlim _fetchGate = new(1, 1);

    /// <summary>
    /// Null until the first FetchData. Holds the search filters, the current page index and size,
    /// and the loaded page of orders.
    /// </summary>
    GenericModel<OrderDTOMini>? model { get; set; }
    public bool isLoading { get; set; } = false;

    private const string EmptyStateIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H5c-1.1 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 16H5v-3h3.56c.69 1.19 1.97 2 3.45 2s2.75-.81 3.45-2H19v3zm0-5h-4.99c0 1.1-.9 2-2 2s-2-.9-2-2H5V5h14v9z\"/>";
    private const string PreviousPageIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M2,12c0,5.52,4.48,10,10,10s10-4.48,10-10c0-5.52-4.48-10-10-10C6.48,2,2,6.48,2,12z M12,11l4,0v2l-4,0l0,3l-4-4l4-4L12,11 z\"/></g>";
    private const string NextPageIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M22,12c0-5.52-4.48-10-10-10S2,6.48,2,12c0,5.52,4.48,10,10,10S22,17.52,22,12z M12,13l-4,0v-2l4,0V8l4,4l-4,4V13z\"/></g>";

    /// <summary>
    /// Handlers are attached before the connection starts and the first fetch runs, so no
    /// notification that arrives during the first load is missed.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        notificationService.OnNewOrderNotificationEvent += SignalRNotificationsService_OrderNotificationEvent;
        notificationService.OnChangeOrderStatusNotificationEvent += SignalRNotificationsService_OrderNotificationEvent;
        notificationService.OnChangeOrderItemNotificationEvent += SignalRNotificationsService_OrderNotificationEvent;
        await signalRNotificationsService.StartAsync();
        await FetchData();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// One handler serves all three events, and the order id is not used: any notification clears
    /// the list and reloads page 0 from the server. The work runs on a background task so the event
    /// source is not blocked, and any exception is swallowed.
    /// </summary>
    private void SignalRNotificationsService_OrderNotificationEvent(Guid orderId)
    {
        _ = Task.Run(async () =>
        {
            try
            {
                // The model is changed through InvokeAsync so the change runs on the component's
                // dispatcher rather than on the thread that raised the event.
                await InvokeAsync(() =>
                {
                    if (model != null)
                    {
                        model.Ldata?.Clear();
                        model.PagIdx = 0;
                    }
                });

                await FetchData();
            }
            catch (Exception) { }
        });
    }
    /// <summary>
    /// Rejects negative indexes and indexes past the last page. Example: with PagesCount 3, index 3
    /// is ignored and index 2 loads. While PagesCount is 0, only negative indexes are rejected.
    /// This expects model to exist already, which holds because the pager only renders once a fetch
    /// has filled it.
    /// </summary>
    protected async Task OnPagingChange(int pIndex)
    {
        if ((model.PagesCount > 0 && pIndex >= model.PagesCount) || pIndex < 0) return;

        model.PagIdx = pIndex;
        await FetchData();
    }
    protected async Task FetchData()
    {
        // Only checked on entry. A call already waiting on the gate still runs its fetch after
        // disposal, but it skips the final re-render.
        if (disposed) return;
        await _fetchGate.WaitAsync();    // wait for any fetch in progress, then fetch again

        isLoading = true;
        try
        {
            // ??= loads the user, the station settings and the model only on the first fetch.
            // Later fetches reuse them and keep the page index.
            userlogged ??= await userAuthenticationService.GetFirstAsync();
            stationSettings ??= await stationSettingsService.GetFirstAsync();
            // Page size is fixed at 24, matching four cards per row on large screens.
            model ??= new GenericModel<OrderDTOMini>
            {
                FromDate = DateTime.Now.AddDays(-1),
                ToDate = DateTime.Now.AddDays(1),
                PagAmt = 24,
            };
            // Filters are reassigned on every fetch, so a status change on tabPanelModel or new
            // station settings take effect on the next load. The page index is kept.
            model.Reload = false;
            model.ErrorMsg = null;
            model.Data = new OrderDTOMini();
            model.OrderStatus = new() { tabPanelModel.OrderStatus };
            model.OrderTypes = stationSettings?.OrderTypes;
            model.ParentId = stationSettings?.LocationId;
            model.KdsOnly = true;
            // The date window slides with each fetch: from one day before now to one day after.
            model.FromDate = DateTime.Now.AddDays(-1);
            model.ToDate = DateTime.Now.AddDays(1);
            GenericModel<OrderDTOMini>? searchData = await service.SearchForDashBoardAsync(model);
            // A null result or a failed search leaves Total at 0 and Ldata as an empty list, which
            // makes RenderOrders show the empty state.
            model.Total = (int)(searchData?.Total ?? 0);
            model.Ldata = searchData?.Ldata ?? [];
            tabPanelModel.Total = model.Total;
        }
        catch (Exception) { }
        finally
        {
            // Cleared before the re-render so an empty result shows the empty-state message
            // instead of nothing.
            isLoading = false;
            // The gate is released in finally so a failed search cannot block every later fetch.
            try { _fetchGate.Release(); } catch (Exception) { }
            // Trigger re-render so empty state / loading spinner appear immediately
            try { if (!disposed) await InvokeAsync(StateHasChanged); } catch (Exception) { }
        }
    }

    /// <summary>
    /// Delivery orders, and orders with no desired time, use the pickup time from
    /// Helper.GetOrderTimeToPickup. Other orders convert their desired UTC time to local time. Any
    /// exception falls back to the current time.
    /// </summary>
    private DateTime GetOrderMoment(OrderDTOMini item)
    {
        try
        {
            return (item.OrderType == OrderType.Delivery || item.DesiredDateTimeUtC == null)
                ? ShareLibrary.Helper.GetOrderTimeToPickup(item)
                : item.DesiredDateTimeUtC.Value.ToLocalTime();
        }
        catch { return DateTime.Now; }
    }

    /// <summary>
    /// The singular key is used only when n is exactly 1. Example: 1 gives "1 " plus the Item text,
    /// while 0 or 3 use the Items text.
    /// </summary>
    private string ItemsLabel(int n) =>
        $"{n} {(n == 1 ? languageContainerService.Keys["Item"] : languageContainerService.Keys["Items"])}";

    private string GetWhoLabel(OrderDTOMini item)
    {
        // On-site orders are labelled by table. Every other order type is labelled as a customer.
        return item.OrderType == OrderType.OnSite ? languageContainerService.Keys["Table"] : languageContainerService.Keys["Customer"];
    }
    /// <summary>
    /// On-site orders show the table alone, or "table - waiter" when the server's name is not
    /// blank. Other orders take the first non-null of the delivery person, the customer's name and
    /// the identifier. An empty but non-null string still wins over the later ones. Any exception
    /// yields an empty string.
    /// </summary>
    private string GetWhoValue(OrderDTOMini item)
    {
        try
        {
            if (item.OrderType == OrderType.OnSite)
            {
                string table = item.IdentifierName ?? "";
                string waiter = item.Server?.FullName ?? "";
                return string.IsNullOrWhiteSpace(waiter) ? table : $"{table} - {waiter}";
            }

            return item.DeliveryPerson?.FullName
                   ?? item.Customer?.Person?.FullName
                   ?? item.IdentifierName
                   ?? "";
        }
        catch { return ""; }
    }
    /// <summary>
    /// Returns inline SVG markup for MudIcon. Types without their own case, OrderSchedule among
    /// them, share the default icon.
    /// </summary>
    private string GetOrderTypeIcon(OrderType orderType)
    {
        return orderType switch
        {
            OrderType.Delivery => "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M19,7c0-1.1-0.9-2-2-2h-3v2h3v2.65L13.52,14H10V9H6c-2.21,0-4,1.79-4,4v3h2c0,1.66,1.34,3,3,3s3-1.34,3-3h4.48L19,10.35V7 z M7,17c-0.55,0-1-0.45-1-1h2C8,16.55,7.55,17,7,17z\"/><rect height=\"2\" width=\"5\" x=\"5\" y=\"6\"/><path d=\"M19,13c-1.66,0-3,1.34-3,3s1.34,3,3,3s3-1.34,3-3S20.66,13,19,13z M19,17c-0.55,0-1-0.45-1-1s0.45-1,1-1s1,0.45,1,1 S19.55,17,19,17z\"/></g></g>",
            OrderType.OnSite     => "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11 9H9V2H7v7H5V2H3v7c0 2.12 1.66 3.84 3.75 3.97V22h2.5v-9.03C11.34 12.84 13 11.12 13 9V2h-2v7zm5-3v8h2.5v8H21V2c-2.76 0-5 2.24-5 4z\"/>",
            OrderType.CarSide    => "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M2 17h20v2H2zm11.84-9.21c.1-.24.16-.51.16-.79 0-1.1-.9-2-2-2s-2 .9-2 2c0 .28.06.55.16.79C6.25 8.6 3.27 11.93 3 16h18c-.27-4.07-3.25-7.4-7.16-8.21z\"/>",
            _                    => "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M18 6h-2c0-2.21-1.79-4-4-4S8 3.79 8 6H6c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2zm-8 4c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2zm2-6c1.1 0 2 .9 2 2h-4c0-1.1.9-2 2-2zm4 6c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2z\"/></g>"
        };
    }
    /// <summary>
    /// The colour becomes the card's left border, so each order type can be told apart at a glance.
    /// Types not listed use the default colour.
    /// </summary>
    private string GetOrderAccentColor(OrderDTOMini item)
    {
        try
        {
            return item.OrderType switch
            {
                OrderType.Delivery => "#3B82F6",
                OrderType.OnSite => "#8B5CF6",
                OrderType.CarSide => "#F59E0B",
                OrderType.OrderSchedule => "#06B6D4",
                _ => "#10B981"
            };
        }
        catch { return "#10B981"; }
    }
    /// <summary>
    /// A confirmation is asked only when the order is Preparing, has a preparer, and that preparer
    /// is not the logged-in user. In every other case the page opens at once.
    /// </summary>
    protected async Task OnOrderSelect(OrderDTOMini data)
    {
        if (data.Status == OrderStatus.Preparing && data.PreparerPerson != null)
        {
            if (userlogged?.UserId != data.PreparerUserId)
            {
                DialogParameters<ConfirmationDialog> parameters = new()
                {
                    { x => x.ContentText, "This Order is being prepared by " + data.PreparerPerson.FullName + ". Are you sure you want to open it?" },
                    { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                    { x => x.Color, Color.Error }
                };
                // BackdropClick is off, so the dialog closes only through its buttons or close
                // button.
                DialogOptions options = new()
                {
                    CloseButton = true,
                    MaxWidth = MaxWidth.Small,
                    FullWidth = true,
                    BackdropClick = false
                };
                IDialogReference result = await dialogService.ShowAsync<ConfirmationDialog>(languageContainerService.Keys["Confirmation"], parameters, options);
                DialogResult? resultData = await result.Result;
                // Only an explicit cancel stops navigation. A null result still proceeds.
                if (resultData?.Canceled ?? false) return;
            }
        }
        // The relative route is built from the order's Id, read through a cast to SystemId.
        navigationManager.NavigateTo("./kds/order/" + ((SystemId)data).Id.ToString());
    }

    /// <summary>
    /// Removes the same handler from all three events so notifications no longer start fetches for
    /// this instance. Setting disposed first blocks any new FetchData call.
    /// </summary>
    public void Dispose()
    {
        disposed = true;
        try
        {
            notificationService.OnNewOrderNotificationEvent -= SignalRNotificationsService_OrderNotificationEvent;
            notificationService.OnChangeOrderStatusNotificationEvent -= SignalRNotificationsService_OrderNotificationEvent;
            notificationService.OnChangeOrderItemNotificationEvent -= SignalRNotificationsService_OrderNotificationEvent;
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor's diff can match frames between renders.
    /// Each nested RenderFragment starts its own numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Square", true);
        builder.AddComponentParameter(3, "Style", "height:100%!important;");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(0);
            card.AddComponentParameter(1, "Class", "pa-1");
            card.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudPaper>(0);
                content.AddComponentParameter(1, "Elevation", 0);
                content.AddComponentParameter(2, "Square", true);
                content.AddComponentParameter(3, "Style", "height:100%!important;");
                content.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(0);
                    paper.AddComponentParameter(1, "Class", "mt-1");
                    paper.AddComponentParameter(2, "Spacing", 1);
                    paper.AddAttribute(3, "ChildContent", (RenderFragment)RenderOrders);
                    paper.CloseComponent();
                }));
                content.CloseComponent();
            }));
            card.CloseComponent();

            // Sequences 3 to 5 continue after the content block's 0 to 2 within the same card
            // fragment.
            card.OpenComponent<MudCardActions>(3);
            card.AddComponentParameter(4, "Style", "text-align:center!important;display:block!important;");
            card.AddAttribute(5, "ChildContent", (RenderFragment)RenderPager);
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each order becomes a grid cell that is 12 columns wide on xs, 6 on sm and md, and 3 on lg.
    /// That gives one, two or four cards per row.
    /// </summary>
    private void RenderOrders(RenderTreeBuilder grid)
    {
        if (model?.Ldata?.Count > 0)
        {
            foreach (OrderDTOMini item in model.Ldata)
            {
                grid.OpenComponent<MudItem>(0);
                grid.AddComponentParameter(1, "xs", 12);
                grid.AddComponentParameter(2, "sm", 6);
                grid.AddComponentParameter(3, "md", 6);
                grid.AddComponentParameter(4, "lg", 3);
                grid.AddComponentParameter(5, "Style", "display: flex;");
                grid.AddAttribute(6, "ChildContent", (RenderFragment)(cell => RenderOrderCard(cell, item)));
                grid.CloseComponent();
            }
        }
        else if (!isLoading)
        {
            // Sequences 7 to 9 stay apart from the loop branch's 0 to 6 because both branches
            // share this builder.
            grid.OpenComponent<MudItem>(7);
            grid.AddComponentParameter(8, "xs", 12);
            grid.AddAttribute(9, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "style", "display:flex; flex-direction:column; align-items:center; padding:40px 16px;");
                cell.OpenComponent<MudIcon>(2);
                cell.AddComponentParameter(3, "Icon", EmptyStateIcon);
                cell.AddComponentParameter(4, "Style", "font-size:3rem; opacity:0.4;");
                cell.CloseComponent();
                AddText(cell, 5, Typo.body1, languageContainerService.Keys["NoElementsFounds"], style: "opacity:0.6;", cssClass: "mt-2");
                cell.CloseElement();
            }));
            grid.CloseComponent();
        }
    }

    /// <summary>
    /// The whole card sits inside a MudLink, so a click anywhere on it calls OnOrderSelect for that
    /// item.
    /// </summary>
    private void RenderOrderCard(RenderTreeBuilder builder, OrderDTOMini item)
    {
        builder.OpenComponent<MudLink>(0);
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnOrderSelect(item)));
        builder.AddComponentParameter(2, "Underline", Underline.None);
        builder.AddComponentParameter(3, "Color", Color.Inherit);
        builder.AddComponentParameter(4, "Style", "width:100%;");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(link =>
        {
            link.OpenComponent<MudCard>(0);
            link.AddComponentParameter(1, "Elevation", 4);
            link.AddComponentParameter(2, "Square", false);
            link.AddComponentParameter(3, "Outlined", false);
            link.AddComponentParameter(4, "Class", "kds-order-card");
            link.AddComponentParameter(5, "Style", "height:100%;width:100%;display:flex;flex-direction:column;border-left:5px solid " + GetOrderAccentColor(item) + ";");
            link.AddAttribute(6, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardContent>(0);
                card.AddComponentParameter(1, "Class", "pa-3");
                card.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudStack>(0);
                    content.AddComponentParameter(1, "Spacing", 2);
                    content.AddAttribute(2, "ChildContent", (RenderFragment)(stack => RenderOrderDetails(stack, item)));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            link.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The rows are: location and order number, type icon with name and date, who label with value,
    /// item count, time, and the preparer when there is one.
    /// </summary>
    private void RenderOrderDetails(RenderTreeBuilder stack, OrderDTOMini item)
    {
        AddRow(stack, 0, Justify.SpaceBetween, header =>
        {
            if (!string.IsNullOrWhiteSpace(item.Location?.Name))
            {
                AddText(header, 0, Typo.subtitle1, item.Location.Name, style: "font-weight:700;");
            }
            else
            {
                // Without a location name, a spacer takes its place so the order number stays
                // right-aligned by the SpaceBetween row.
                header.OpenComponent<MudSpacer>(1);
                header.CloseComponent();
            }
            AddText(header, 2, Typo.h6, item.OrderNumber, style: "font-weight:700;", cssClass: "kds-price");
        });

        AddRow(stack, 1, Justify.SpaceBetween, typeRow =>
        {
            AddRow(typeRow, 0, null, kind =>
            {
                kind.OpenComponent<MudIcon>(0);
                kind.AddComponentParameter(1, "Icon", GetOrderTypeIcon(item.OrderType));
                kind.AddComponentParameter(2, "Color", Color.Primary);
                kind.AddComponentParameter(3, "Size", Size.Small);
                kind.CloseComponent();
                AddText(kind, 4, Typo.body1, ShareLibrary.Helper.GetDescription(item.OrderType), style: "font-weight:600;text-transform:uppercase;");
            });
            // Only month and day are shown here. The time appears separately below.
            AddText(typeRow, 1, Typo.body1, GetOrderMoment(item).ToString("MM/dd"), color: Color.Secondary);
        });

        AddRow(stack, 2, Justify.SpaceBetween, whoRow =>
        {
            AddText(whoRow, 0, Typo.body1, GetWhoLabel(item));
            AddText(whoRow, 1, Typo.body1, GetWhoValue(item), color: Color.Secondary, align: Align.End);
        });

        AddText(stack, 3, Typo.body1, ItemsLabel(item.KdsTotalItems), align: Align.Center);
        // The format is 12-hour with an AM/PM designator. Example: 14:05 renders as "02:05"
        // followed by the culture's PM designator.
        AddText(stack, 4, Typo.h6, GetOrderMoment(item).ToString("hh:mm tt"), align: Align.Center, style: "font-weight:700;", cssClass: "kds-price");

        // The row is left out entirely when no preparer is set.
        if (item.PreparerPerson != null)
        {
            AddRow(stack, 5, Justify.SpaceBetween, preparer =>
            {
                AddText(preparer, 0, Typo.caption, languageContainerService.Keys["PreparedBy"]);
                AddText(preparer, 1, Typo.caption, item.PreparerPerson?.FullName ?? "", color: Color.Secondary);
            });
        }
    }

    /// <summary>
    /// The pager is hidden when there is only one page or none.
    /// </summary>
    private void RenderPager(RenderTreeBuilder actions)
    {
        if (model?.PagesCount > 1)
        {
            actions.OpenComponent<MudStack>(0);
            actions.AddComponentParameter(1, "Row", true);
            actions.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
            actions.AddComponentParameter(3, "Justify", (Justify?)Justify.Center);
            actions.AddComponentParameter(4, "Spacing", 4);
            actions.AddComponentParameter(5, "Class", "mt-3 mb-2");
            actions.AddAttribute(6, "ChildContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudIconButton>(0);
                pager.AddComponentParameter(1, "Icon", PreviousPageIcon);
                pager.AddComponentParameter(2, "Color", Color.Primary);
                pager.AddComponentParameter(3, "Size", Size.Large);
                // The previous button is disabled on the first page and the next button on the
                // last page, matching the bounds checked in OnPagingChange. Example: with PagIdx 0
                // and PagesCount 3 the label reads "1 / 3" and only next is enabled.
                pager.AddComponentParameter(4, "Disabled", model!.PagIdx <= 0);
                pager.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnPagingChange(model!.PagIdx - 1)));
                pager.CloseComponent();

                // PagIdx is zero-based, so 1 is added for display.
                AddText(pager, 6, Typo.h6, $"{model!.PagIdx + 1} / {model!.PagesCount}", cssClass: "kds-price");

                pager.OpenComponent<MudIconButton>(7);
                pager.AddComponentParameter(8, "Icon", NextPageIcon);
                pager.AddComponentParameter(9, "Color", Color.Primary);
                pager.AddComponentParameter(10, "Size", Size.Large);
                pager.AddComponentParameter(11, "Disabled", model!.PagIdx >= model!.PagesCount - 1);
                // The lambda reads model.PagIdx when clicked, not when rendered, so it always
                // steps from the current page.
                pager.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnPagingChange(model!.PagIdx + 1)));
                pager.CloseComponent();
            }));
            actions.CloseComponent();
        }
    }

    /// <summary>
    /// OpenRegion gives each call its own sequence scope. That lets nested rows and texts all reuse
    /// sequences 0 to 5 without clashing with their siblings. Justify is set only when given, so
    /// MudStack's default applies otherwise.
    /// </summary>
    private static void AddRow(RenderTreeBuilder builder, int sequence, Justify? justify, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(3, "Spacing", 1);
        if (justify.HasValue)
            builder.AddComponentParameter(4, "Justify", justify);
        builder.AddAttribute(5, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps content in a MudText inside its own region. Each optional parameter is added only when
    /// supplied, so MudText keeps its defaults for the rest.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, object? content,
        Color? color = null, Align? align = null, string? style = null, string? cssClass = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        if (color.HasValue)
            builder.AddComponentParameter(2, "Color", color.Value);
        if (align.HasValue)
            builder.AddComponentParameter(3, "Align", align.Value);
        if (style != null)
            builder.AddComponentParameter(4, "Style", style);
        if (cssClass != null)
            builder.AddComponentParameter(5, "Class", cssClass);
        // AddContent renders the object as text, which lets callers pass strings or other values
        // such as the order number directly.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, content)));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
