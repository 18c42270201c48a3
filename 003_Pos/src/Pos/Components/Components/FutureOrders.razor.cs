/*
 * Shows upcoming orders as a grid of cards that loads more pages as the user scrolls. It reloads
 * the list from the first page when an order notification arrives or a date picker closes.
 * OnInitializedAsync subscribes to the notification events, starts the SignalR connection and
 * starts the first FetchData. OnAfterRenderAsync registers a JavaScript scroll-end handler that
 * calls OnScrollEnd, which fetches the next page. FetchData is serialized by a semaphore and
 * shares the model and _resetPending with the event handlers. The markup is built by hand through
 * RenderTreeBuilder, and card clicks go through OnOrderSelect, which may ask for confirmation
 * before it navigates.
 */
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using ShareLibrary;
using ShareServices.ClientServices;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace Pos.Components.Components;

/// <summary>
/// Implements IDisposable so Dispose can unhook the notification events and release the JavaScript
/// callback reference when the component is removed.
/// </summary>
public class FutureOrders : ComponentBase, IDisposable
{
    /// <summary>
    /// Icon markup that BuildOrderDetails passes to BuildTypeRow for delivery orders. PickupIcon
    /// below is used for every other order type.
    /// </summary>
    private const string DeliveryIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M19,7c0-1.1-0.9-2-2-2h-3v2h3v2.65L13.52,14H10V9H6c-2.21,0-4,1.79-4,4v3h2c0,1.66,1.34,3,3,3s3-1.34,3-3h4.48L19,10.35V7 z M7,17c-0.55,0-1-0.45-1-1h2C8,16.55,7.55,17,7,17z\"/><rect height=\"2\" width=\"5\" x=\"5\" y=\"6\"/><path d=\"M19,13c-1.66,0-3,1.34-3,3s1.34,3,3,3s3-1.34,3-3S20.66,13,19,13z M19,17c-0.55,0-1-0.45-1-1s0.45-1,1-1s1,0.45,1,1 S19.55,17,19,17z\"/></g></g>";

    private const string PickupIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M18 6h-2c0-2.21-1.79-4-4-4S8 3.79 8 6H6c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2zm-8 4c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2zm2-6c1.1 0 2 .9 2 2h-4c0-1.1.9-2 2-2zm4 6c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2z\"/></g>";

    /// <summary>
    /// Filled in by the reference captures in BuildFilters, so the Clear buttons in each picker's
    /// actions can call ClearAsync on the right picker.
    /// </summary>
    private MudDatePicker _pickerFrom, _pickerTo;
    /// <summary>
    /// Handed to the JavaScript scroll handler so it can call OnScrollEnd. It is created on first
    /// render and disposed in Dispose.
    /// </summary>
    DotNetObjectReference<FutureOrders> dotNetRef;
    /// <summary>
    /// Lets only one FetchData body run at a time. Scroll events, notifications and picker closes
    /// can each start a fetch, and overlapping runs would read the same PagIdx and append the same
    /// page twice.
    /// </summary>
    private readonly SemaphoreSlim _fetchLock = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Set by the notification handler and by closing either date picker. FetchData consumes it by
    /// clearing the rows and the page index before it searches, then resets it to false.
    /// </summary>
    private bool _resetPending;

    [Inject]
    private IOrderService service { get; set; } = null!;

    [Inject]
    private IDialogService dialogService { get; set; } = null!;

    [Inject]
    private ISignalRNotificationsService signalRNotificationsService { get; set; } = null!;

    [Inject]
    private INotificationService notificationService { get; set; } = null!;

    [Inject]
    private IJSRuntime jsRuntime { get; set; } = null!;

    [Inject]
    private NavigationManager navigationManager { get; set; } = null!;

    [Inject]
    private AKSoftware.Localization.MultiLanguages.ILanguageContainerService languageContainerService { get; set; } = null!;

    [Inject]
    private ISnackbar snackbar { get; set; } = null!;

    [Inject]
    private IConfiguration config { get; set; } = null!;

    [Inject]
    private Pos.Services.IStationSettingsService stationSettingsService { get; set; } = null!;

    [Inject]
    private Pos.Services.IUserAuthenticationService userAuthenticationService { get; set; } = null!;

    /// <summary>
    /// Loaded lazily by the first FetchData. OnOrderSelect compares its UserId with the order's
    /// preparer.
    /// </summary>
    private UserAuthenticationTB userlogged { get; set; }

    /// <summary>
    /// Carries the date filters, the paging state (PagIdx, PagAmt, Total) and the accumulated rows
    /// in Ldata. It stays null until FetchData first assigns it, and BuildRenderTree renders
    /// nothing while it is null.
    /// </summary>
    private GenericModel<OrderDTOMini> model { get; set; } = null!;

    private OrderDTO editModel { get; set; } = null!;

    /// <summary>
    /// Loaded once by FetchData. Its OrderTypes and LocationId are copied onto every search
    /// request.
    /// </summary>
    private StationSettingsTB stationSettings { get; set; }

    /// <summary>
    /// True from the start of FetchData until the render has been requested. OnScrollEnd ignores
    /// scroll events while it is set.
    /// </summary>
    public bool isLoading { get; set; } = false;

    protected override async Task OnInitializedAsync()
    {
        // All three events go to the same handler, so a new order, a status change or an item
        // change each cause a full reload rather than an update of one card.
        notificationService.OnNewOrderNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
        notificationService.OnChangeOrderStatusNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
        notificationService.OnChangeOrderItemNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
        await signalRNotificationsService.StartAsync();
        // Not awaited, so initialization finishes and the component can render before the first
        // page arrives. That is why BuildRenderTree guards against a null model.
        FetchData();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The orderId is not used. Any notification resets paging and reloads the whole list.
    /// InvokeAsync runs the reset flag and the fetch on the component's dispatcher, and the
    /// returned task is discarded, so the event raiser does not wait for the reload.
    /// </summary>
    private void SignalRNotificationsService_ChangeOrderStatusNotificationEvent(Guid orderId)
    {
        _ = InvokeAsync(() =>
        {
            _resetPending = true;
            return FetchData();
        });
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Registration happens only on the first render, so the scroll handler is not registered
        // again on every re-render.
        if (firstRender)
        {
            dotNetRef = DotNetObjectReference.Create(this);
            await jsRuntime.InvokeVoidAsync("registerScrollEndHandler", dotNetRef, 200);
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Called from JavaScript when the list is scrolled to its end. It does nothing while a fetch
    /// is running. It also stops once every row is loaded: with Total 30 and 30 rows in Ldata it
    /// returns, while with an empty or null Ldata it always fetches.
    /// </summary>
    [JSInvokable]
    public async Task OnScrollEnd()
    {
        if (!isLoading)
        {
            if (model?.Ldata?.Count > 0 && model.Ldata.Count >= model.Total)
                return;
            await FetchData();
        }
    }

    /// <summary>
    /// Loads the next page into model.Ldata, or reloads from page zero when _resetPending is set,
    /// then asks the component to re-render.
    /// </summary>
    protected async Task FetchData()
    {
        // Set before waiting on the lock, so scroll-end calls that arrive while another fetch
        // holds the lock are dropped instead of queuing more pages.
        isLoading = true;
        await _fetchLock.WaitAsync();
        try
        {
            // ??= makes these lookups run only on the first call. Later fetches reuse the cached
            // user and settings.
            userlogged ??= await userAuthenticationService.GetFirstAsync();
            stationSettings ??= await stationSettingsService.GetFirstAsync();
            // The first call builds the default filter: from one day ago to five days ahead, 24
            // orders per page. Later calls reuse the same model, so the page index, the
            // accumulated rows and any dates picked by the user carry over.
            var search = model ?? new GenericModel<OrderDTOMini>
            {
                FromDate = DateTime.Now.AddDays(-1),
                ToDate = DateTime.Now.AddDays(5),
                PagAmt = 24
            };
            model = search;
            // The reset runs before the completeness check below. Otherwise a list already holding
            // all Total rows would skip the search, and the reload would never happen. Total is
            // left as it was, but the cleared list makes the check pass.
            if (_resetPending)
            {
                model.Ldata?.Clear();
                model.PagIdx = 0;
                _resetPending = false;
            }
            // Searches only when more rows are expected. Example: with PagAmt 24 and Total 50,
            // pages arrive at 24 and 48 rows, then 50. At 50 the condition is false and no further
            // request is sent.
            if (!(model.Ldata?.Count > 0 && model.Ldata.Count >= model.Total))
            {
                try
                {
                    // The request fields are refreshed on each search: the error state is cleared,
                    // Data is replaced with an empty object, and the order types and location come
                    // from the station settings.
                    model.Reload = false;
                    model.ErrorMsg = null;
                    model.Data = new OrderDTOMini();
                    model.OrderTypes = stationSettings.OrderTypes;
                    model.ParentId = stationSettings.LocationId;
                    // The server uses the model's dates, PagIdx and PagAmt to choose the page, and
                    // the returned model's Ldata holds just that page.
                    var _model = await service.SearchForDashBoardAsync(model);
                    // Only a page with rows advances PagIdx and updates Total. An empty or null
                    // result leaves the paging state and the list unchanged.
                    if (_model is not null && _model.Ldata?.Count > 0)
                    {
                        // Ldata can be null on a freshly built model, so a list is created before
                        // the page is appended.
                        model.Ldata = model.Ldata ?? [];
                        model.PagIdx++;
                        model.Total = _model.Total;
                        model.Ldata.AddRange(_model.Ldata);
                    }
                }
                catch
                {
                }
            }           
        }
        catch (Exception ex)
        {
        }
        finally
        {
            // Released in finally so that an exception cannot leave the semaphore held, which
            // would block every later fetch.
            _fetchLock.Release();
        }
        // The render is requested after the lock is released. isLoading clears only afterwards, so
        // scroll-end calls made in between are still ignored.
        await InvokeAsync(StateHasChanged);
        isLoading = false;
    }

    /// <summary>
    /// Removing the three handlers stops the notification service from calling into a disposed
    /// component. Disposing dotNetRef stops JavaScript from calling OnScrollEnd afterwards.
    /// </summary>
    public void Dispose()
    {
        try
        {
            notificationService.OnNewOrderNotificationEvent -= SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderStatusNotificationEvent -= SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderItemNotificationEvent -= SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
        }
        catch (Exception ex)
        {
        }
        try
        {
            dotNetRef?.Dispose();
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Asks for confirmation only when the order is WIP, has a preparer, and the preparer is not
    /// the logged-in user. If userlogged is null, its UserId is null and does not match, so the
    /// dialog is shown.
    /// </summary>
    protected async Task OnOrderSelect(OrderDTOMini data)
    {
        if (data.Status == OrderStatus.WIP && data.PreparerPerson is not null)
        {
            if (userlogged?.UserId != data.PreparerUserId)
            {
                var parameters = new DialogParameters<ConfirmationDialog>();
                parameters.Add(x => x.ContentText, "This Order is being prepared by " + data.PreparerPerson.FullName + ". Are you sure you want to open it?");
                parameters.Add(x => x.ButtonText, languageContainerService.Keys["Accept"]);
                parameters.Add(x => x.Color, Color.Error);
                // With BackdropClick false, a click outside does not close the dialog; only its
                // buttons or the close button do.
                var options = new DialogOptions()
                {
                    CloseButton = true,
                    MaxWidth = MaxWidth.Small,
                    FullWidth = true,
                    BackdropClick = false
                };
                var dialog = await dialogService.ShowAsync<ConfirmationDialog>(languageContainerService.Keys["Confirmation"], parameters, options);
                var result = await dialog.Result;

                // Only an explicit cancel stops navigation. A null result counts as not cancelled,
                // so the order still opens.
                if (result?.Canceled ?? false)
                    return;
            }
        }
        // Relative navigation to the detail page, using the order's Id as the last path segment.
        navigationManager.NavigateTo("./orderdetail/" + data.Id.ToString());
    }

    /// <summary>
    /// Sequence numbers are fixed per source position so the renderer can diff successive renders.
    /// The card header holds the filters and the content holds the order list.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (model is null) return; // rendered while OnInitializedAsync awaits the hub, before FetchData sets the model
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Square", true);
        builder.AddComponentParameter(3, "Style", "height:100%!important;");
        builder.AddAttribute(4, "ChildContent", new RenderFragment(card =>
        {
            card.OpenComponent<MudCardHeader>(5);
            card.AddAttribute(6, "CardHeaderContent", new RenderFragment(BuildFilters));
            card.CloseComponent();

            // Numbering continues at 67 because BuildFilters uses 7 to 65 inside the header
            // fragment.
            card.OpenComponent<MudCardContent>(67);
            card.AddAttribute(68, "ChildContent", new RenderFragment(BuildOrderList));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out a grid row with an empty first cell, then the From and To date pickers, each taking
    /// 3 of 12 columns on medium screens and full width on small ones.
    /// </summary>
    private void BuildFilters(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(7);
        builder.AddComponentParameter(8, "Elevation", 0);
        builder.AddComponentParameter(9, "Square", true);
        builder.AddAttribute(10, "ChildContent", new RenderFragment(paper =>
        {
            paper.OpenComponent<MudGrid>(11);
            paper.AddAttribute(12, "ChildContent", new RenderFragment(grid =>
            {
                grid.OpenComponent<MudItem>(13);
                grid.AddComponentParameter(14, "xs", 12);
                grid.AddComponentParameter(15, "md", 3);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(17);
                grid.AddComponentParameter(18, "xs", 12);
                grid.AddComponentParameter(19, "md", 3);
                grid.AddAttribute(20, "ChildContent", new RenderFragment(cell =>
                {
                    // The For expression links the picker to model.FromDate. Date and DateChanged
                    // below do the actual reading and writing of the value.
                    Expression<Func<DateTime?>> forFrom = () => model.FromDate;
                    cell.OpenComponent<MudDatePicker>(21);
                    cell.AddComponentParameter(22, "AutoClose", true);
                    // MaxDate is bound to the To date here, and the To picker's MinDate is bound
                    // to the From date, so the pickers cannot select an inverted range.
                    cell.AddComponentParameter(23, "MaxDate", model.ToDate);
                    cell.AddComponentParameter(24, "PickerVariant", PickerVariant.Dialog);
                    cell.AddComponentParameter(25, "Margin", Margin.Dense);
                    cell.AddComponentParameter(26, "For", forFrom);
                    cell.AddComponentParameter(27, "DateFormat", "MM/dd/yyyy");
                    cell.AddComponentParameter(28, "Variant", Variant.Outlined);
                    cell.AddComponentParameter(29, "Label", languageContainerService.Keys["DateFrom"]);
                    // DateChanged only stores the new value. The reload happens when the picker
                    // closes: it sets the reset flag and fetches from page zero with the new
                    // range.
                    cell.AddComponentParameter(30, "PickerClosed", EventCallback.Factory.Create(this, (object _) => { _resetPending = true; return FetchData(); }));
                    cell.AddComponentParameter(31, "Date", model.FromDate);
                    cell.AddComponentParameter(32, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => model.FromDate = value));
                    cell.AddAttribute(33, "PickerActions", new RenderFragment<MudPicker<DateTime?>>(pkFromContext => actions =>
                    {
                        actions.OpenComponent<MudButton>(34);
                        actions.AddComponentParameter(35, "Variant", Variant.Text);
                        actions.AddComponentParameter(36, "Class", "mr-auto align-self-start");
                        // Clears through the captured picker reference rather than writing
                        // model.FromDate directly, so the picker goes through its own change
                        // handling.
                        actions.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _pickerFrom.ClearAsync(true)));
                        actions.AddAttribute(38, "ChildContent", new RenderFragment(button => button.AddContent(39, "Clear")));
                        actions.CloseComponent();
                    }));
                    // Reassigned on each render, so _pickerFrom always refers to the picker
                    // instance currently rendered.
                    cell.AddComponentReferenceCapture(40, value => _pickerFrom = (MudDatePicker)value);
                    cell.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(42);
                grid.AddComponentParameter(43, "xs", 12);
                grid.AddComponentParameter(44, "md", 3);
                grid.AddAttribute(45, "ChildContent", new RenderFragment(cell =>
                {
                    // Same wiring as the From picker, bound to model.ToDate and bounded below by
                    // the From date.
                    Expression<Func<DateTime?>> forTo = () => model.ToDate;
                    cell.OpenComponent<MudDatePicker>(46);
                    cell.AddComponentParameter(47, "AutoClose", true);
                    cell.AddComponentParameter(48, "MinDate", model.FromDate);
                    cell.AddComponentParameter(49, "PickerVariant", PickerVariant.Dialog);
                    cell.AddComponentParameter(50, "Margin", Margin.Dense);
                    cell.AddComponentParameter(51, "For", forTo);
                    cell.AddComponentParameter(52, "DateFormat", "MM/dd/yyyy");
                    cell.AddComponentParameter(53, "Variant", Variant.Outlined);
                    cell.AddComponentParameter(54, "Label", languageContainerService.Keys["DateTo"]);
                    cell.AddComponentParameter(55, "PickerClosed", EventCallback.Factory.Create(this, (object _) => { _resetPending = true; return FetchData(); }));
                    cell.AddComponentParameter(56, "Date", model.ToDate);
                    cell.AddComponentParameter(57, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => model.ToDate = value));
                    cell.AddAttribute(58, "PickerActions", new RenderFragment<MudPicker<DateTime?>>(pkToContext => actions =>
                    {
                        actions.OpenComponent<MudButton>(59);
                        actions.AddComponentParameter(60, "Variant", Variant.Text);
                        actions.AddComponentParameter(61, "Class", "mr-auto align-self-start");
                        actions.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _pickerTo.ClearAsync(true)));
                        actions.AddAttribute(63, "ChildContent", new RenderFragment(button => button.AddContent(64, "Clear")));
                        actions.CloseComponent();
                    }));
                    cell.AddComponentReferenceCapture(65, value => _pickerTo = (MudDatePicker)value);
                    cell.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders one card per row in model.Ldata, in the order the pages were appended. Nothing is
    /// rendered when the list is null or empty.
    /// </summary>
    private void BuildOrderList(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(69);
        builder.AddComponentParameter(70, "Elevation", 0);
        builder.AddComponentParameter(71, "Square", true);
        builder.AddComponentParameter(72, "Style", "height:100%!important;");
        builder.AddAttribute(73, "ChildContent", new RenderFragment(paper =>
        {
            paper.OpenComponent<MudGrid>(74);
            paper.AddComponentParameter(75, "Class", "mt-1");
            paper.AddAttribute(76, "ChildContent", new RenderFragment(grid =>
            {
                if (model?.Ldata?.Count > 0)
                {
                    // Every card is built with the same sequence numbers and no keys, so the
                    // renderer matches cards by position between renders.
                    foreach (var item in model.Ldata)
                    {
                        BuildOrderCard(grid, item);
                    }
                }
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Both the link around the card and the Open Order button call OnOrderSelect. The background
    /// is light yellow for delivery orders and light blue for every other type.
    /// </summary>
    private void BuildOrderCard(RenderTreeBuilder builder, OrderDTOMini item)
    {
        builder.OpenComponent<MudItem>(77);
        builder.AddComponentParameter(78, "xs", 12);
        builder.AddComponentParameter(79, "sm", 6);
        builder.AddComponentParameter(80, "md", 6);
        builder.AddComponentParameter(81, "lg", 3);
        builder.AddComponentParameter(82, "Style", "display: flex;");
        builder.AddAttribute(83, "ChildContent", new RenderFragment(cell =>
        {
            cell.OpenComponent<MudLink>(84);
            cell.AddComponentParameter(85, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnOrderSelect(item)));
            cell.AddComponentParameter(86, "Underline", Underline.None);
            cell.AddComponentParameter(87, "Color", Color.Inherit);
            cell.AddComponentParameter(88, "Style", "width:100%;");
            cell.AddAttribute(89, "ChildContent", new RenderFragment(link =>
            {
                link.OpenComponent<MudCard>(90);
                link.AddComponentParameter(91, "Elevation", 25);
                link.AddComponentParameter(92, "Square", true);
                link.AddComponentParameter(93, "Outlined", true);
                link.AddComponentParameter(94, "Style", "height: 100%; width: 100%; display: flex; flex-direction: column;background-color:" + (item.OrderType == OrderType.Delivery ? "lightyellow" : "lightblue"));
                link.AddAttribute(95, "ChildContent", new RenderFragment(card =>
                {
                    card.OpenComponent<MudCardHeader>(96);
                    card.AddAttribute(97, "CardHeaderContent", new RenderFragment(header =>
                    {
                        header.OpenComponent<MudText>(98);
                        header.AddComponentParameter(99, "Typo", Typo.h6);
                        header.AddComponentParameter(100, "Color", Color.Dark);
                        header.AddComponentParameter(101, "Align", Align.Center);
                        header.AddAttribute(102, "ChildContent", new RenderFragment(text => text.AddContent(103, item.OrderNumber)));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(105);
                    card.AddAttribute(106, "ChildContent", new RenderFragment(content =>
                    {
                        content.OpenComponent<MudStack>(107);
                        content.AddComponentParameter(108, "Spacing", 2);
                        // BuildOrderDetails uses the sequence bases 110, 128, 154, 180, 199 and
                        // 217, and the row spans do not overlap. For example, an info row at 110
                        // uses 110 to 127, and a type row at 128 uses 128 to 153. The last row
                        // ends at 234, below the 236 used by the actions.
                        content.AddAttribute(109, "ChildContent", new RenderFragment(stack => BuildOrderDetails(stack, item)));
                        content.CloseComponent();
                    }));
                    card.CloseComponent();

                    // Sequence 236 is placed after the highest number used by the detail rows, so
                    // the detail rows and the actions keep separate ranges.
                    card.OpenComponent<MudCardActions>(236);
                    card.AddAttribute(237, "ChildContent", new RenderFragment(actions =>
                    {
                        actions.OpenComponent<MudButton>(238);
                        actions.AddComponentParameter(239, "Color", Color.Primary);
                        actions.AddComponentParameter(240, "Variant", Variant.Filled);
                        actions.AddComponentParameter(241, "FullWidth", true);
                        actions.AddComponentParameter(242, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnOrderSelect(item)));
                        actions.AddComponentParameter(243, "Size", Size.Medium);
                        actions.AddAttribute(244, "ChildContent", new RenderFragment(button => button.AddContent(245, "Open Order")));
                        actions.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                link.CloseComponent();
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the detail rows of one card: customer, order type with its time, item count and
    /// amount, status, and the preparer when one is set.
    /// </summary>
    private static void BuildOrderDetails(RenderTreeBuilder builder, OrderDTOMini item)
    {
        BuildInfoRow(builder, 110, "Customer:", item.DeliveryPerson?.FullName);

        if (item.OrderType == OrderType.Delivery)
        {
            // For deliveries, the time shown comes from the shared helper and is formatted with a
            // 12-hour clock and AM/PM, such as 03/14 02:30 PM.
            BuildTypeRow(builder, 128, DeliveryIcon, item.OrderType, ShareLibrary.Helper.GetOrderTimeToPickup(item).ToString("MM/dd hh:mm tt") ?? "");
        }
        else
        {
            // For other types, the desired time is preferred. It is stored in UTC and converted to
            // local time before formatting. The helper's time is used only when no desired time is
            // set.
            var time = item.DesiredDateTimeUtC.HasValue
                ? item.DesiredDateTimeUtC.Value.ToLocalTime().ToString("MM/dd hh:mm tt")
                : ShareLibrary.Helper.GetOrderTimeToPickup(item).ToString("MM/dd hh:mm tt");
            BuildTypeRow(builder, 154, PickupIcon, item.OrderType, time ?? "");
        }

        // The left side shows the item count and the right side shows the total formatted as
        // currency with two decimals in the current culture.
        BuildInfoRow(builder, 180, $"{item.TotalItems} items", item.TotalAmt.ToString("C2"));
        BuildInfoRow(builder, 199, "Status:", ShareLibrary.Helper.GetDescription(item.Status));

        // The Prepared by row appears only when a preparer is set, so cards without one are one
        // row shorter.
        if (item.PreparerPerson is not null)
        {
            BuildInfoRow(builder, 217, "Prepared by:", item.PreparerPerson?.FullName ?? "");
        }
    }

    /// <summary>
    /// Renders a label on the left and a value on the right. The layout uses sequence numbers from
    /// the base to base plus 17, so callers must leave that range free.
    /// </summary>
    private static void BuildInfoRow(RenderTreeBuilder builder, int sequence, string label, object? value)
    {
        builder.OpenComponent<MudStack>(sequence);
        builder.AddComponentParameter(sequence + 1, "Row", true);
        builder.AddComponentParameter(sequence + 2, "AlignItems", AlignItems.Stretch);
        builder.AddComponentParameter(sequence + 3, "Spacing", 1);
        builder.AddComponentParameter(sequence + 4, "Justify", Justify.SpaceBetween);
        builder.AddAttribute(sequence + 5, "ChildContent", new RenderFragment(row =>
        {
            row.OpenComponent<MudText>(sequence + 6);
            row.AddComponentParameter(sequence + 7, "Align", Align.Start);
            row.AddComponentParameter(sequence + 8, "Typo", Typo.body1);
            row.AddAttribute(sequence + 9, "ChildContent", new RenderFragment(text => text.AddContent(sequence + 10, label)));
            row.CloseComponent();

            row.OpenComponent<MudText>(sequence + 12);
            row.AddComponentParameter(sequence + 13, "Align", Align.End);
            row.AddComponentParameter(sequence + 14, "Typo", Typo.body1);
            row.AddComponentParameter(sequence + 15, "Color", Color.Secondary);
            row.AddAttribute(sequence + 16, "ChildContent", new RenderFragment(text => text.AddContent(sequence + 17, value)));
            row.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the type icon and the type's description on the left and the time on the right. It
    /// uses sequence numbers from the base to base plus 25, a wider range than BuildInfoRow needs.
    /// </summary>
    private static void BuildTypeRow(RenderTreeBuilder builder, int sequence, string icon, OrderType orderType, string time)
    {
        builder.OpenComponent<MudStack>(sequence);
        builder.AddComponentParameter(sequence + 1, "Row", true);
        builder.AddComponentParameter(sequence + 2, "AlignItems", AlignItems.Stretch);
        builder.AddComponentParameter(sequence + 3, "Spacing", 1);
        builder.AddComponentParameter(sequence + 4, "Justify", Justify.SpaceBetween);
        builder.AddAttribute(sequence + 5, "ChildContent", new RenderFragment(row =>
        {
            row.OpenComponent<MudStack>(sequence + 6);
            row.AddComponentParameter(sequence + 7, "Row", true);
            row.AddComponentParameter(sequence + 8, "AlignItems", AlignItems.Stretch);
            row.AddComponentParameter(sequence + 9, "Spacing", 1);
            row.AddAttribute(sequence + 10, "ChildContent", new RenderFragment(typeStack =>
            {
                typeStack.OpenComponent<MudIcon>(sequence + 11);
                typeStack.AddComponentParameter(sequence + 12, "Icon", icon);
                typeStack.AddComponentParameter(sequence + 13, "Color", Color.Primary);
                typeStack.CloseComponent();

                typeStack.OpenComponent<MudText>(sequence + 15);
                typeStack.AddComponentParameter(sequence + 16, "Typo", Typo.body1);
                typeStack.AddAttribute(sequence + 17, "ChildContent", new RenderFragment(text => text.AddContent(sequence + 18, ShareLibrary.Helper.GetDescription(orderType))));
                typeStack.CloseComponent();
            }));
            row.CloseComponent();

            row.OpenComponent<MudText>(sequence + 20);
            row.AddComponentParameter(sequence + 21, "Align", Align.End);
            row.AddComponentParameter(sequence + 22, "Typo", Typo.body1);
            row.AddComponentParameter(sequence + 23, "Color", Color.Secondary);
            row.AddAttribute(sequence + 24, "ChildContent", new RenderFragment(text => text.AddContent(sequence + 25, time)));
            row.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
