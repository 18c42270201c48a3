/*
 * Shows the open orders of one order type for the station's location as a grid of cards, and lets
 * the user open an order or start a new take-out order. On startup it subscribes to three order
 * notifications, starts the SignalR connection, loads the data and starts a one-minute timer.
 * FetchData is the only path to the server, and `_fetchGate` lets only one run at a time.
 * Notifications reload the list, while the timer only re-renders so the elapsed-time text moves
 * on. The markup is built by hand in BuildRenderTree and its helpers, and Dispose stops the timer
 * and removes the event handlers.
 */
#region

using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.Enums;
using DBModel.Extensions;
using DBModel.Models;
using global::ShareLibrary;
using HardwareShared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Components.Components;
using ShareServices.ClientServices;

#endregion

namespace Pos.Components.Pages.Restaurant;

public class Orders : ComponentBase, IDisposable
{
    /// <summary>
    /// Applied to both the outer MudCard and the MudCardContent so the page fills its container.
    /// </summary>
    private const string FullSizeStyle = "width:100%!important;height:100%!important;";

    /// <summary>
    /// Inline SVG markup passed as the Icon of the take-out toolbar button in RenderPage.
    /// </summary>
    private const string AddIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm5 11h-4v4h-2v-4H7v-2h4V7h2v4h4v2z\"/>";

    /// <summary>
    /// Inline SVG markup shown next to the elapsed-time text on each order card.
    /// </summary>
    private const string TimerIcon =
        "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"6\" x=\"9\" y=\"1\"/><path d=\"M19.03,7.39l1.42-1.42c-0.43-0.51-0.9-0.99-1.41-1.41l-1.42,1.42C16.07,4.74,14.12,4,12,4c-4.97,0-9,4.03-9,9 c0,4.97,4.02,9,9,9s9-4.03,9-9C21,10.88,20.26,8.93,19.03,7.39z M13,14h-2V8h2V14z\"/></g></g>";

    /// <summary>
    /// One-slot gate held for the whole of FetchData. Background fetches give up at once when it is
    /// taken, so they are dropped, not queued. User fetches wait for it instead.
    /// </summary>
    private readonly SemaphoreSlim _fetchGate = new(1, 1);

    /// <summary>
    /// Created in OnInitializedAsync and disposed in Dispose. Its Elapsed handler re-renders but
    /// never fetches.
    /// </summary>
    private System.Timers.Timer? _timer;

    /// <summary>
    /// Set first thing in Dispose. FetchData checks it on entry and again before re-rendering, so
    /// late notification or timer work stops touching a dead component.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Used in two places: as the only entry in the search's OrderTypes filter, and in RenderPage,
    /// where the value TakeOut adds the header with the new-order button.
    /// </summary>
    [Parameter] public OrderType OrderType { get; set; }

    [Inject] private IOrderService service { get; set; } = default!;
    [Inject] private ISignalRNotificationsService signalRNotificationsService { get; set; } = default!;
    [Inject] private INotificationService notificationService { get; set; } = default!;
    [Inject] private Services.IStationSettingsService stationSettingsService { get; set; } = default!;
    [Inject] private IBusinessService businessService { get; set; } = default!;
    [Inject] private ICustomerService customerService { get; set; } = default!;
    [Inject] private ILanguageContainerService languageContainerService { get; set; } = default!;
    [Inject] private ISnackbar snackbar { get; set; } = default!;
    [Inject] private IDialogService dialogService { get; set; } = default!;
    [Inject] private IJSRuntime jsRuntime { get; set; } = default!;
    [Inject] private NavigationManager navigationManager { get; set; } = default!;
    [Inject] private Services.IShoppingCartLocalService shoppingCartLocalService { get; set; } = default!;
    [Inject] private Microsoft.Extensions.Configuration.IConfiguration config { get; set; } = default!;

    /// <summary>
    /// Filled by NewOrder just before it navigates to the POS screen.
    /// </summary>
    public ShoppingCartTB? shoppingCart { get; set; }

    /// <summary>
    /// Search filter and result list in one object. It is created by the first FetchData and reused
    /// after that, so the date window set then stays fixed for the life of the page.
    /// </summary>
    GenericModel<OrderDTOMini>? model { get; set; }
    OrderDTO? editModel { get; set; }

    /// <summary>
    /// Loaded with ??= in FetchData, so it is read once and kept. ParentId comes from its
    /// LocationId.
    /// </summary>
    StationSettingsTB? stationSettings { get; set; }
    /// <summary>
    /// Loaded once in FetchData and passed to Helper.GetOrderColor for each card's border colour.
    /// </summary>
    BusinessDTO? business { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // ParentId will be resolved to the station's location once stationSettings is loaded inside FetchData.
        notificationService.OnNewOrderNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
        // All three events go to the same handler, which ignores the order id and reloads the
        // whole list.
        notificationService.OnChangeOrderStatusNotificationEvent +=
            SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
        notificationService.OnChangeOrderItemNotificationEvent +=
            SignalRNotificationsService_ChangeOrderStatusNotificationEvent;

        await signalRNotificationsService.StartAsync();

        // First load. It is not user-initiated, but nothing else holds the gate yet unless a
        // notification has already started a fetch, in which case this call returns without
        // waiting.
        await FetchData();

        // 60000 ms is one minute. AutoReset makes it repeat until disposed.
        _timer = new System.Timers.Timer(60000);
        _timer.AutoReset = true;
        _timer.Elapsed += async (_, _) =>
        {
            // Skip refresh entirely while the app is in the background.
            if (!AppLifecycle.IsForeground) return;

            try
            {
                // Elapsed fires on a thread-pool thread, so the re-render goes through InvokeAsync
                // onto the renderer's context. It makes each card's GetElapsedText run again
                // without a server call.
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception)
            {
                /* ignore if disposed */
            }
        };
        _timer.Start();

        await base.OnInitializedAsync();
    }


    /// <summary>
    /// Runs the reload on Task.Run so the code raising the event does not wait for the server.
    /// </summary>
    private void SignalRNotificationsService_ChangeOrderStatusNotificationEvent(Guid orderId)
    {
        _ = Task.Run(async () =>
        {
            try
            {
                // Clears the list and resets the page index on the renderer's context, so a render
                // never iterates Ldata while it is cleared.
                await InvokeAsync(() =>
                {
                    if (model != null)
                    {
                        model.Ldata?.Clear();
                        model.PagIdx = 0;
                    }
                });

                // Not user-initiated: if another fetch holds the gate, this call returns at once
                // and that fetch's result takes the list's place.
                await FetchData();
            }
            catch (Exception)
            {
                /* ignore transient reload errors — client will refresh on next navigation */
            }
        });
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Loads the active orders into model.Ldata and re-renders. userInitiated picks how the gate is
    /// taken: true waits for a running fetch to end, false skips the fetch when one is running.
    /// </summary>
    protected async Task FetchData(bool userInitiated = false)
    {
        if (disposed) return;

        if (userInitiated)
            await _fetchGate.WaitAsync();
        else if (!await _fetchGate.WaitAsync(0))
            return;

        try
        {
            business ??= await businessService.GetFirstAsync();
            stationSettings ??= await stationSettingsService.GetFirstAsync();
            // Default window, built only on the first call: if it runs on UTC day D, FromDate is
            // midnight of D-1 and ToDate midnight of D. PagAmt int.MaxValue asks for every match
            // in one page.
            model ??= new GenericModel<OrderDTOMini>
            {
                FromDate = DateTime.UtcNow.Date.AddDays(-1),
                ToDate = DateTime.UtcNow.Date,
                PagAmt = int.MaxValue
            };

            // These filter fields are reset on every call, so a changed Data or ErrorMsg from an
            // earlier result never carries into the next search.
            model.Reload = false;
            model.ErrorMsg = null;
            model.Data = new OrderDTOMini();
            // Six active statuses are asked for. Orders in any other status stay off the board.
            model.OrderStatus = new List<OrderStatus>
            {
                OrderStatus.Open,
                OrderStatus.ReadyToPay,
                OrderStatus.InProgress,
                OrderStatus.Delayed,
                OrderStatus.ReadyForPickUP,
                OrderStatus.Ontheway
            };
            model.OrderTypes = new List<OrderType> { OrderType };
            model.ParentId = stationSettings.LocationId;

            // Only Total and Ldata are copied back, so the filter in model keeps its own values. A
            // null reply leaves the previous list on screen.
            GenericModel<OrderDTOMini>? newModel = await service.SearchForDashBoardAsync(model);

            if (newModel != null)
            {
                model.Total = newModel.Total;
                model.Ldata = newModel.Ldata;
            }
        }
        catch
        {
            /* swallow — keep page responsive even on transient errors */
        }
        finally
        {
            // Released in finally so a failed search cannot leave the gate held and block all
            // later fetches.
            try { _fetchGate.Release(); } catch (Exception) { }
            try
            {
                if (!disposed)
                    await InvokeAsync(StateHasChanged);
            }
            catch (Exception) { /* ignore if disposed */ }
        }
    }

    /// <summary>
    /// User filter: goes back to the first page and waits for the gate, so the request is not lost
    /// behind a background fetch. model must already exist, which means a FetchData has run.
    /// </summary>
    protected async Task OnFilter()
    {
        model!.PagIdx = 0;
        await FetchData(true);
    }

    /// <summary>
    /// Sets the flag before anything else so FetchData calls already under way skip their
    /// re-render. The timer and event handlers are removed here.
    /// </summary>
    public void Dispose()
    {
        disposed = true;
        try
        {
            _timer?.Dispose();
            notificationService.OnNewOrderNotificationEvent -= SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderStatusNotificationEvent -= SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderItemNotificationEvent -= SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
        }
        catch (Exception) { /* ignore */ }
    }

    /// <summary>
    /// Orders with AmountDue above zero open on the restaurant POS screen by id. Anything else, for
    /// example AmountDue 0, gets an info dialog that shows the status instead.
    /// </summary>
    protected async Task OnOrderSelect(OrderDTOMini data)
    {
        if (data.AmountDue > 0)
        {
            navigationManager.NavigateTo($"./posscreenrest/{data.Id}", false, false);
            return;
        }

        var parameters = new DialogParameters<InfoDialog>();
        parameters.Add(x => x.ContentText, $"The order cannot be opened. Current status {data.Status.GetDescription()}");
        parameters.Add(x => x.ButtonText, languageContainerService.Keys["Accept"]);
        parameters.Add(x => x.Color, Color.Tertiary);

        DialogOptions options = new()
        {
            CloseButton = true,
            MaxWidth = MaxWidth.Medium,
            FullWidth = true,
            BackdropClick = false,
        };
#pragma warning disable CS4014
        var dialog = await dialogService.ShowAsync<InfoDialog>("Information", parameters, options);
#pragma warning restore CS4014

        // Waits until the user closes the dialog.
        await dialog.Result;
    }

    /// <summary>
    /// Asks for the customer details in a dialog. Only a result with Canceled false starts a
    /// take-out order, with result.Data cast to PersonBase. A null result or a cancel does nothing.
    /// </summary>
    protected async Task NewTakeOut()
    {
        var parameters = new DialogParameters<DeliveryPersonDialog>();

        DialogOptions options = new()
        {
            CloseButton = true,
            MaxWidth = MaxWidth.Large,
            FullWidth = true,
            BackdropClick = false,
        };
#pragma warning disable CS4014
        var dialog = await dialogService.ShowAsync<DeliveryPersonDialog>("Customer Info", parameters, options);
#pragma warning restore CS4014

        var result = await dialog.Result;
        if (result?.Canceled == false)
        {
            await NewOrder(OrderType.TakeOut, (PersonBase?)result.Data);
        }
    }

    /// <summary>
    /// Creates a local shopping cart for the order type. When a person is given, the POS customer
    /// record is fetched and that person is set as both its Person and the order's DeliveryPerson
    /// before the cart is saved again.
    /// </summary>
    private async Task NewOrder(OrderType orderType, PersonBase? deliveryperson = null)
    {
        shoppingCart = await shoppingCartLocalService.NewShoppingCartAsync(orderType);

        if (deliveryperson != null)
        {
            shoppingCart.Order.Customer = await customerService.GetPosCustomerAsync();

            shoppingCart.Order.Customer.Person = deliveryperson;

            shoppingCart.Order.DeliveryPerson = deliveryperson;

            shoppingCart = await shoppingCartLocalService.UpdateShoppingCartAsync(shoppingCart);
        }
        // UpdateShoppingCartAsync may return null, and then no navigation happens. The POS screen
        // is opened without an id, unlike OnOrderSelect.
        if (shoppingCart != null)
        {
            navigationManager.NavigateTo($"./posscreenrest", false, false);
        }
    }

    /// <summary>
    /// Hand-built render tree. Sequence numbers are constants per call site for Blazor's diffing.
    /// Each RenderFragment lambda gets its own builder, so numbering inside it is separate.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Square", true);
        builder.AddComponentParameter(3, "Style", FullSizeStyle);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderPage);
        builder.CloseComponent();
    }

    private void RenderPage(RenderTreeBuilder builder)
    {
        // Only the take-out board gets the header toolbar with the new-order button.
        if (OrderType == OrderType.TakeOut)
        {
            builder.OpenComponent<MudCardHeader>(0);
            builder.AddAttribute(1, "CardHeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudToolBar>(2);
                header.AddAttribute(3, "ChildContent", (RenderFragment)(toolbar =>
                {
                    toolbar.OpenComponent<MudIconButton>(4);
                    toolbar.AddComponentParameter(5, "Size", Size.Large);
                    toolbar.AddComponentParameter(6, "Color", Color.Primary);
                    toolbar.AddComponentParameter(7, "Icon", AddIcon);
                    toolbar.AddComponentParameter(8, "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, NewTakeOut));
                    toolbar.CloseComponent();
                }));
                header.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudCardContent>(9);
        builder.AddComponentParameter(10, "Style", FullSizeStyle);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudPaper>(12);
            content.AddComponentParameter(13, "Elevation", 0);
            content.AddComponentParameter(14, "Square", true);
            content.AddComponentParameter(15, "Style", "height:100%!important;");
            content.AddAttribute(16, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudGrid>(17);
                paper.AddComponentParameter(18, "Spacing", 2);
                paper.AddAttribute(19, "ChildContent", (RenderFragment)RenderOrderItems);
                paper.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// One grid cell per order. The xs/sm/md/lg widths 12/6/4/3 give 1, 2, 3 or 4 cards per row as
    /// the screen widens. An empty or null list renders no cells.
    /// </summary>
    private void RenderOrderItems(RenderTreeBuilder builder)
    {
        if (model?.Ldata?.Count > 0)
        {
            foreach (var item in model.Ldata)
            {
                builder.OpenComponent<MudItem>(0);
                builder.AddComponentParameter(1, "xs", 12);
                builder.AddComponentParameter(2, "sm", 6);
                builder.AddComponentParameter(3, "md", 4);
                builder.AddComponentParameter(4, "lg", 3);
                builder.AddComponentParameter(5, "Style", "display: flex;");
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(cell => RenderOrderCard(cell, item)));
                builder.CloseComponent();
            }
        }
    }

    /// <summary>
    /// Each card is wrapped in a MudLink whose click calls OnOrderSelect with the item captured by
    /// this closure.
    /// </summary>
    private void RenderOrderCard(RenderTreeBuilder builder, OrderDTOMini item)
    {
        builder.OpenComponent<MudLink>(0);
        builder.AddComponentParameter(1, "OnClick",
            EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => OnOrderSelect(item)));
        builder.AddComponentParameter(2, "Underline", Underline.None);
        builder.AddComponentParameter(3, "Color", Color.Inherit);
        builder.AddComponentParameter(4, "Style", "width:100%;");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(link =>
        {
            link.OpenComponent<MudCard>(6);
            link.AddComponentParameter(7, "Elevation", 4);
            // The top border colour comes from Helper.GetOrderColor for the item and the cached
            // business.
            link.AddComponentParameter(8, "Style",
                "height:100%; width:100%; display:flex; flex-direction:column; border-top:5px solid " +
                global::ShareLibrary.Helper.GetOrderColor(item, business) + ";");
            link.AddComponentParameter(9, "Outlined", true);
            link.AddAttribute(10, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(11);
                card.AddAttribute(12, "CardHeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(13);
                    header.AddComponentParameter(14, "Typo", Typo.h6);
                    header.AddComponentParameter(15, "Color", Color.Dark);
                    header.AddComponentParameter(16, "Align", Align.Center);
                    header.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, item.OrderNumber)));
                    header.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(19);
                card.AddAttribute(20, "ChildContent", (RenderFragment)(content => RenderOrderDetails(content, item)));
                card.CloseComponent();

                card.OpenComponent<MudCardActions>(21);
                card.AddComponentParameter(22, "Style", "text-align:center!important;display:block!important;");
                card.AddAttribute(23, "ChildContent", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<MudStack>(24);
                    actions.AddComponentParameter(25, "Row", true);
                    actions.AddComponentParameter(26, "AlignItems", AlignItems.Stretch);
                    actions.AddComponentParameter(27, "Spacing", 1);
                    actions.AddComponentParameter(28, "Justify", Justify.Center);
                    actions.AddAttribute(29, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudIcon>(30);
                        stack.AddComponentParameter(31, "Icon", TimerIcon);
                        stack.AddComponentParameter(32, "Color", Color.Dark);
                        stack.CloseComponent();

                        stack.OpenComponent<MudText>(33);
                        stack.AddComponentParameter(34, "Align", Align.End);
                        stack.AddComponentParameter(35, "Typo", Typo.body1);
                        stack.AddComponentParameter(36, "Color", Color.Dark);
                        stack.AddAttribute(37, "ChildContent",
                            (RenderFragment)(text => text.AddContent(38, item.GetElapsedText() ?? "")));
                        stack.CloseComponent();
                    }));
                    actions.CloseComponent();
                }));
                card.CloseComponent();
            }));
            link.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each detail row sits in its own region, so the sequence numbers inside RenderDetailRow,
    /// which start at 0 each time, do not clash between rows.
    /// </summary>
    private void RenderOrderDetails(RenderTreeBuilder builder, OrderDTOMini item)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Spacing", 2);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenRegion(3);
            RenderDetailRow(stack, "Customer:", item.DeliveryPerson?.FullName);
            stack.CloseRegion();

            stack.OpenRegion(4);
            // "C2" formats the total as currency with two decimals in the current culture.
            RenderDetailRow(stack, $"Items:{item.TotalItems}", item.TotalAmt.ToString("C2"));
            stack.CloseRegion();

            stack.OpenRegion(5);
            RenderDetailRow(stack, item.OrderType.GetDescription() + " Time",
                global::ShareLibrary.Helper.GetOrderTimeToPickup(item).ToString("MM/dd hh:mm tt"));
            stack.CloseRegion();

            // The "Prepared by" row appears only when a preparer is set, so cards without one have
            // one row fewer.
            if (item.PreparerPerson != null)
            {
                stack.OpenRegion(6);
                RenderDetailRow(stack, "Prepared by:", item.PreparerPerson?.FullName ?? "");
                stack.CloseRegion();
            }

            stack.OpenRegion(7);
            RenderDetailRow(stack, "Status", item.Status.GetDescription());
            stack.CloseRegion();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static two-column row with the label on the left and the value on the right in the Secondary
    /// colour. A null label or value adds no text.
    /// </summary>
    private static void RenderDetailRow(RenderTreeBuilder builder, string? label, string? value)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "AlignItems", AlignItems.Stretch);
        builder.AddComponentParameter(3, "Spacing", 1);
        builder.AddComponentParameter(4, "Justify", Justify.SpaceBetween);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<MudText>(6);
            row.AddComponentParameter(7, "Align", Align.Start);
            row.AddComponentParameter(8, "Typo", Typo.body1);
            row.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, label)));
            row.CloseComponent();

            row.OpenComponent<MudText>(11);
            row.AddComponentParameter(12, "Align", Align.End);
            row.AddComponentParameter(13, "Typo", Typo.body1);
            row.AddComponentParameter(14, "Color", Color.Secondary);
            row.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, value)));
            row.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
