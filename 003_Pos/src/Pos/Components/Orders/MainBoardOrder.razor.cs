/*
 * Shows one order-status tab of a dashboard as a paged grid of order cards that loads more as the
 * user scrolls, and it builds its UI in code instead of markup. At startup it subscribes to three
 * order notification events, starts the SignalR connection and loads the first page. After the
 * first render it registers a JS scroll-end handler that calls back into OnScrollEnd for later
 * pages. FetchData is the one loader: it caches the user and station settings, fills the shared
 * search model and appends each page to model.Ldata. A notification clears the list and reloads
 * it, a card click may ask for confirmation and then navigates, and Dispose undoes the
 * subscriptions.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Services;
using ShareLibrary;
using ShareServices.ClientServices;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Color = MudBlazor.Color;


namespace Pos.Components.Components
{
    public class MainBoardOrder : ComponentBase, IDisposable
    {
        /// <summary>
        /// Raw SVG inner markup, passed as the MudIcon Icon parameter on cards whose OrderType is
        /// Delivery.
        /// </summary>
        private const string DeliveryIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M19,7c0-1.1-0.9-2-2-2h-3v2h3v2.65L13.52,14H10V9H6c-2.21,0-4,1.79-4,4v3h2c0,1.66,1.34,3,3,3s3-1.34,3-3h4.48L19,10.35V7 z M7,17c-0.55,0-1-0.45-1-1h2C8,16.55,7.55,17,7,17z\"/><rect height=\"2\" width=\"5\" x=\"5\" y=\"6\"/><path d=\"M19,13c-1.66,0-3,1.34-3,3s1.34,3,3,3s3-1.34,3-3S20.66,13,19,13z M19,17c-0.55,0-1-0.45-1-1s0.45-1,1-1s1,0.45,1,1 S19.55,17,19,17z\"/></g></g>";

        /// <summary>
        /// Same kind of markup, used on every card whose OrderType is not Delivery.
        /// </summary>
        private const string PickupIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M18 6h-2c0-2.21-1.79-4-4-4S8 3.79 8 6H6c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2zm-8 4c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2zm2-6c1.1 0 2 .9 2 2h-4c0-1.1.9-2 2-2zm4 6c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2z\"/></g>";

        /// <summary>
        /// Supplied by the parent tab. FetchData reads its OrderStatus to choose which orders to
        /// search for, and writes the server total back into its Total so the parent's panel count
        /// follows the loaded data.
        /// </summary>
        [Parameter]
        public OrdersTabPanelsModel tabPanelModel { get; set; }

        [Inject]
        private IOrderService service { get; set; }

        [Inject]
        private IDialogService dialogService { get; set; }

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        [Inject]
        private INotificationService notificationService { get; set; }

        /// <summary>
        /// Started in OnInitializedAsync. The events this board reacts to are raised on
        /// notificationService, not on this service.
        /// </summary>
        [Inject]
        private ISignalRNotificationsService signalRNotificationsService { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private ILanguageContainerService languageContainerService { get; set; }

        [Inject]
        private ISnackbar snackbar { get; set; }

        [Inject]
        private IConfiguration config { get; set; }

        [Inject]
        private IStationSettingsService stationSettingsService { get; set; }

        [Inject]
        private IUserAuthenticationService userAuthenticationService { get; set; }

        /// <summary>
        /// Cached by the first FetchData that gets a non-null user. While it stays null, each
        /// FetchData asks again. OnOrderSelect compares its UserId with an order's preparer.
        /// </summary>
        private UserAuthenticationTB userlogged { get; set; }

        /// <summary>
        /// Holds both the search request and the accumulated result: filters, paging (PagIdx,
        /// PagAmt), the server Total and the growing Ldata list. It is created lazily in FetchData,
        /// and it is read by the renderer and by the scroll and notification handlers.
        /// </summary>
        private GenericModel<OrderDTOMini> model { get; set; }

        private OrderDTO editModel { get; set; }

        /// <summary>
        /// Handle that lets the JS scroll handler call OnScrollEnd. It is created on first render
        /// and released in Dispose.
        /// </summary>
        private Microsoft.JSInterop.DotNetObjectReference<MainBoardOrder> dotNetRef;

        /// <summary>
        /// Cached the same way as userlogged. It supplies the OrderTypes and LocationId that every
        /// search sends.
        /// </summary>
        private StationSettingsTB stationSettings { get; set; }

        /// <summary>
        /// True while FetchData runs. OnScrollEnd checks it so that scroll events arriving during a
        /// load do not start a second, overlapping fetch.
        /// </summary>
        public bool isLoading { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // All three events share one handler, because any kind of change is handled by a full
            // reload of the list. They are subscribed before the connection starts.
            notificationService.OnNewOrderNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderStatusNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderItemNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;

            await signalRNotificationsService.StartAsync();

            // Not awaited, so initialization finishes and the component can render while the first
            // page is still loading. FetchData calls StateHasChanged itself when it ends.
            FetchData();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Events can be raised outside the renderer's synchronization context, so the work is
        /// queued through InvokeAsync. The returned task is discarded so the raising code is not
        /// held up. The whole list is reloaded rather than only the changed order.
        /// </summary>
        private void SignalRNotificationsService_ChangeOrderStatusNotificationEvent(Guid orderId)
        {
            _ = InvokeAsync(async () =>
            {
                // Clearing Ldata and resetting PagIdx makes FetchData's "everything loaded" check
                // fail, because Count is 0. For example, with 24 of 24 orders loaded and a new
                // order arriving, 24 >= 24 would otherwise return early and the new order would
                // never appear.
                if (model is not null)
                {
                    model.Ldata?.Clear();
                    model.PagIdx = 0;
                }

                await FetchData();
            });
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Registration happens only once, after the first render, when the DOM exists and JS
            // interop can be used.
            if (firstRender)
            {
                // Create the .NET reference
                dotNetRef = DotNetObjectReference.Create(this);

                // Register the scroll end handler via JS
                await jsRuntime.InvokeVoidAsync("registerScrollEndHandler", dotNetRef, 200);
            }


            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// The JS side calls this through dotNetRef. JS-invokable methods must be public and carry
        /// this attribute.
        /// </summary>
        [JSInvokable]
        public async Task OnScrollEnd()
        {
            // Ignored while a load is already in progress. The flag is checked before awaiting, so
            // a burst of scroll events leads to at most one fetch at a time.
            if (!isLoading)
            {
                // Stops once the list holds Total items. For example, with Total 50 and 24 per
                // page, loads give 24, 48 and then 50 items, after which 50 >= 50 ends paging. An
                // empty list never satisfies Count > 0, so each scroll end retries the fetch.
                if (model?.Ldata?.Count > 0 && model.Ldata.Count >= model.Total)
                    return;

                await FetchData();
            }
        }

        /// <summary>
        /// Loads the next page into model and appends it. The first page is loaded from
        /// OnInitializedAsync, later pages from OnScrollEnd, Refresh and OnFilter, and full reloads
        /// come from the notification handler after it clears the list. Every exit, including the
        /// early return and any exception, passes through finally, which renders and clears
        /// isLoading.
        /// </summary>
        protected async Task FetchData()
        {
            try
            {
                isLoading = true;

                // The ?? keeps an already-loaded user, so the service is asked only while none is
                // cached.
                userlogged = userlogged ?? await userAuthenticationService.GetFirstAsync();

                stationSettings = stationSettings ?? await stationSettingsService.GetFirstAsync();

                // First call only: the date window runs from one day before now to one day after,
                // with 24 orders per page.
                model = model ?? new GenericModel<OrderDTOMini>() { FromDate = DateTime.Now.AddDays(-1), ToDate = DateTime.Now.AddDays(1), PagAmt = 24 };

                // Same stop condition as OnScrollEnd. It is repeated here because Refresh and
                // OnFilter call FetchData without going through that check.
                if (model.Ldata?.Count > 0 && model.Ldata.Count >= model.Total)
                    return;
                
                // Request fields are reset on every call so that values from a previous response
                // do not go back to the server.
                model.Reload = false;
                model.ErrorMsg = null;
                model.Data = new OrderDTOMini();

                // Rebuilt on each call from the parent's current OrderStatus, so the board always
                // searches for exactly one status.
                model.OrderStatus = new List<OrderStatus>() { tabPanelModel.OrderStatus };

                // Assigned on every call, so OrderTypes set to null by Reset is replaced with the
                // station's types before the search is sent.
                model.OrderTypes = stationSettings.OrderTypes;
                model.ParentId = stationSettings.LocationId;

                // The whole model goes out as the request, including PagIdx and PagAmt.
                var r = await service.SearchForDashBoardAsync(model);
               
                if (r is not null)
                {
                    // Only a non-empty page changes state. A null or empty response leaves PagIdx,
                    // Total and Ldata unchanged.
                    if ( r.Ldata?.Count > 0)
                    {
                        model.Ldata = model.Ldata ?? new List<OrderDTOMini>();
                        // Advanced only after a page arrives, so the next call asks for the
                        // following page. After two successful loads PagIdx is 2.
                        model.PagIdx++;
                        // Total is taken from each response, so it follows the server's count and
                        // also drives the stop checks above.
                        model.Total = r.Total;
                        model.Ldata.AddRange(r.Ldata);

                        // Update panel quantity
                        tabPanelModel.Total = model.Total;
                    }
                }
            }
            catch(Exception ex)
            {
            }
            finally
            {
                // Rendering goes through InvokeAsync so it runs on the renderer's context
                // whichever caller started the load. isLoading is cleared only after that call
                // returns.
                await InvokeAsync(StateHasChanged);
                isLoading = false;
            }
        }

        /// <summary>
        /// Only PagIdx is reset here. Ldata and Total keep their current values, and FetchData's
        /// stop check and append both work on that existing list.
        /// </summary>
        protected async Task OnFilter()
        {
            model.PagIdx = 0;
            await FetchData();
        }

        /// <summary>
        /// Clears the date range, order types and text filter, then reruns the search. FetchData
        /// puts OrderTypes back from station settings, while the dates and filter stay null.
        /// </summary>
        private async Task Reset()
        {
            model.FromDate = null;
            model.ToDate = null;
            model.OrderTypes = null;
            model.Filter = null;
            model.PagIdx = 0;

            await OnFilter();
        }

        /// <summary>
        /// Calls FetchData with paging unchanged, so it loads the next page. Once the list is
        /// complete, it only re-renders.
        /// </summary>
        private async Task Refresh()
        {
            await FetchData();
        }

        /// <summary>
        /// A card opens its detail page directly, except when another user is already preparing the
        /// order. In that case the user must confirm first.
        /// </summary>
        protected async Task OnOrderSelect(OrderDTOMini data)
        {
            // Confirmation message
            if(data.Status == OrderStatus.Preparing && data.PreparerPerson is not null)
            {
                // If userlogged is null, the left side is null, so the dialog shows whenever
                // PreparerUserId has a value.
                if (userlogged?.UserId != data.PreparerUserId)
                {
                    // BackdropClick is false, so the dialog can only be closed by its buttons or
                    // the close button. The text names the current preparer.
                    var isConfirm = await dialogService.ShowAsync<ConfirmationDialog>(languageContainerService.Keys["Confirmation"], new DialogParameters<ConfirmationDialog>()
    {
                            {x=>x.ContentText, "This Order is being prepared by " + data.PreparerPerson.FullName + ". Are you sure you want to open it?" },
                            {x=>x.ButtonText, languageContainerService.Keys["Accept"] },
                            {x => x.Color, Color.Error}

                }, new DialogOptions()
                    { CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true, BackdropClick = false });

                    var confirmation = await isConfirm.Result;

                    // Only an explicit cancel stops navigation. A null dialog result is treated as
                    // a confirmation.
                    if (confirmation?.Canceled ?? false)
                        return;
                }
            }

            // The Id comes through the SystemId cast. The relative path resolves against the app's
            // base URI, replace: false keeps a history entry, and forceLoad: false navigates
            // inside the app without a full page reload.
            navigationManager.NavigateTo("./orderdetail/" + ((SystemId)data).Id.ToString(), replace: false, forceLoad: false);
        }

        /// <summary>
        /// Sequence numbers are fixed literals, so Blazor's diff can match frames between renders.
        /// Changing them to computed values would break that matching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", 0);
            builder.AddComponentParameter(2, "Square", true);
            builder.AddComponentParameter(3, "Style", "height:100%!important;");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudCardContent>(5);
                cardBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MudPaper>(7);
                    contentBuilder.AddComponentParameter(8, "Elevation", 0);
                    contentBuilder.AddComponentParameter(9, "Square", true);
                    contentBuilder.AddComponentParameter(10, "Style", "height:100%!important;");
                    contentBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(paperBuilder =>
                    {
                        paperBuilder.OpenComponent<MudGrid>(12);
                        paperBuilder.AddComponentParameter(13, "Class", "mt-1");
                        paperBuilder.AddComponentParameter(14, "Spacing", 2);
                        paperBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(gridBuilder =>
                        {
                            // No cards are emitted while the list is null or empty, leaving an
                            // empty grid.
                            if (model?.Ldata?.Count > 0)
                            {
                                // Each card reuses the same sequence numbers inside the loop,
                                // which Blazor accepts; the cards are matched by their position in
                                // the list.
                                foreach (var item in model.Ldata)
                                    BuildOrderCard(gridBuilder, item);
                            }
                        }));
                        paperBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one grid cell holding a clickable card for an order. The OrderType picks the left
        /// border color and which icon and time source the type row uses.
        /// </summary>
        private void BuildOrderCard(RenderTreeBuilder builder, OrderDTOMini item)
        {
            // Created once per card and given to both the surrounding link and the Open button, so
            // clicking anywhere on the card or the button opens the same order.
            var onOpen = EventCallback.Factory.Create<MouseEventArgs>(this, e => OnOrderSelect(item));

            // Delivery uses the warning palette color, DineIn uses secondary, and every other type
            // falls back to info.
            var accentColor = item.OrderType == OrderType.Delivery ? "var(--mud-palette-warning)"
                : item.OrderType == OrderType.DineIn ? "var(--mud-palette-secondary)"
                : "var(--mud-palette-info)";

            // On MudGrid's 12-column layout this gives one card per row on extra-small screens,
            // two on small and medium screens, and four on large screens.
            builder.OpenComponent<MudItem>(16);
            builder.AddComponentParameter(17, "xs", 12);
            builder.AddComponentParameter(18, "sm", 6);
            builder.AddComponentParameter(19, "md", 6);
            builder.AddComponentParameter(20, "lg", 3);
            builder.AddComponentParameter(21, "Style", "display: flex;");
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudLink>(23);
                itemBuilder.AddComponentParameter(24, "OnClick", onOpen);
                itemBuilder.AddComponentParameter(25, "Underline", Underline.None);
                itemBuilder.AddComponentParameter(26, "Color", Color.Inherit);
                itemBuilder.AddComponentParameter(27, "Style", "width:100%;");
                itemBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(linkBuilder =>
                {
                    linkBuilder.OpenComponent<MudCard>(29);
                    linkBuilder.AddComponentParameter(30, "Elevation", 4);
                    linkBuilder.AddComponentParameter(31, "Outlined", true);
                    // The accent color becomes a 4px left border, so the order type can be seen at
                    // a glance.
                    linkBuilder.AddComponentParameter(32, "Style", "height:100%; width:100%; display:flex; flex-direction:column; border-left:4px solid " + accentColor + ";");
                    linkBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(orderCardBuilder =>
                    {
                        // Header with the order number
                        orderCardBuilder.OpenComponent<MudCardHeader>(34);
                        orderCardBuilder.AddAttribute(35, "CardHeaderContent", (RenderFragment)(headerBuilder =>
                        {
                            headerBuilder.OpenComponent<MudText>(36);
                            headerBuilder.AddComponentParameter(37, "Typo", Typo.h6);
                            headerBuilder.AddComponentParameter(38, "Color", Color.Dark);
                            headerBuilder.AddComponentParameter(39, "Align", Align.Center);
                            headerBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(41, item.OrderNumber)));
                            headerBuilder.CloseComponent();
                        }));
                        orderCardBuilder.CloseComponent();

                        // Order details
                        orderCardBuilder.OpenComponent<MudCardContent>(43);
                        orderCardBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(bodyBuilder =>
                        {
                            bodyBuilder.OpenComponent<MudStack>(45);
                            bodyBuilder.AddComponentParameter(46, "Spacing", 2);
                            bodyBuilder.AddAttribute(47, "ChildContent", (RenderFragment)(stackBuilder =>
                            {
                                // Customer
                                stackBuilder.OpenComponent<MudStack>(48);
                                stackBuilder.AddComponentParameter(49, "Row", true);
                                stackBuilder.AddComponentParameter(50, "AlignItems", (AlignItems?)AlignItems.Stretch);
                                stackBuilder.AddComponentParameter(51, "Spacing", 1);
                                stackBuilder.AddComponentParameter(52, "Justify", (Justify?)Justify.SpaceBetween);
                                stackBuilder.AddAttribute(53, "ChildContent", (RenderFragment)(rowBuilder =>
                                {
                                    rowBuilder.OpenComponent<MudText>(54);
                                    rowBuilder.AddComponentParameter(55, "Align", Align.Start);
                                    rowBuilder.AddComponentParameter(56, "Typo", Typo.body1);
                                    rowBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(58, "Customer:")));
                                    rowBuilder.CloseComponent();

                                    rowBuilder.OpenComponent<MudText>(60);
                                    rowBuilder.AddComponentParameter(61, "Align", Align.End);
                                    rowBuilder.AddComponentParameter(62, "Typo", Typo.body1);
                                    rowBuilder.AddComponentParameter(63, "Color", Color.Secondary);
                                    // The Customer row shows DeliveryPerson's name. When there is
                                    // no DeliveryPerson the content is null and the text is empty.
                                    rowBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(65, item.DeliveryPerson?.FullName)));
                                    rowBuilder.CloseComponent();
                                }));
                                stackBuilder.CloseComponent();

                                // Order type and time
                                if (item.OrderType == OrderType.Delivery)
                                {
                                    // Delivery row: the delivery icon plus a time taken from
                                    // GetOrderTimeToPickup alone.
                                    stackBuilder.OpenComponent<MudStack>(66);
                                    stackBuilder.AddComponentParameter(67, "Row", true);
                                    stackBuilder.AddComponentParameter(68, "AlignItems", (AlignItems?)AlignItems.Stretch);
                                    stackBuilder.AddComponentParameter(69, "Spacing", 1);
                                    stackBuilder.AddComponentParameter(70, "Justify", (Justify?)Justify.SpaceBetween);
                                    stackBuilder.AddAttribute(71, "ChildContent", (RenderFragment)(rowBuilder =>
                                    {
                                        rowBuilder.OpenComponent<MudStack>(72);
                                        rowBuilder.AddComponentParameter(73, "Row", true);
                                        rowBuilder.AddComponentParameter(74, "AlignItems", (AlignItems?)AlignItems.Stretch);
                                        rowBuilder.AddComponentParameter(75, "Spacing", 1);
                                        rowBuilder.AddAttribute(76, "ChildContent", (RenderFragment)(typeBuilder =>
                                        {
                                            typeBuilder.OpenComponent<MudIcon>(77);
                                            typeBuilder.AddComponentParameter(78, "Icon", DeliveryIcon);
                                            typeBuilder.AddComponentParameter(79, "Color", Color.Primary);
                                            typeBuilder.CloseComponent();

                                            typeBuilder.OpenComponent<MudText>(81);
                                            typeBuilder.AddComponentParameter(82, "Typo", Typo.body1);
                                            typeBuilder.AddAttribute(83, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(84, ShareLibrary.Helper.GetDescription(item.OrderType))));
                                            typeBuilder.CloseComponent();
                                        }));
                                        rowBuilder.CloseComponent();

                                        rowBuilder.OpenComponent<MudText>(86);
                                        rowBuilder.AddComponentParameter(87, "Align", Align.End);
                                        rowBuilder.AddComponentParameter(88, "Typo", Typo.body1);
                                        rowBuilder.AddComponentParameter(89, "Color", Color.Secondary);
                                        // Formatted as month/day followed by a 12-hour time with
                                        // AM/PM.
                                        rowBuilder.AddAttribute(90, "ChildContent", (RenderFragment)(textBuilder =>
                                            textBuilder.AddContent(91, ShareLibrary.Helper.GetOrderTimeToPickup(item).ToString("MM/dd hh:mm tt") ?? "")));
                                        rowBuilder.CloseComponent();
                                    }));
                                    stackBuilder.CloseComponent();
                                }
                                else
                                {
                                    // Non-delivery row: same layout as the delivery row, but with
                                    // the other icon and a different time source.
                                    stackBuilder.OpenComponent<MudStack>(92);
                                    stackBuilder.AddComponentParameter(93, "Row", true);
                                    stackBuilder.AddComponentParameter(94, "AlignItems", (AlignItems?)AlignItems.Stretch);
                                    stackBuilder.AddComponentParameter(95, "Spacing", 1);
                                    stackBuilder.AddComponentParameter(96, "Justify", (Justify?)Justify.SpaceBetween);
                                    stackBuilder.AddAttribute(97, "ChildContent", (RenderFragment)(rowBuilder =>
                                    {
                                        rowBuilder.OpenComponent<MudStack>(98);
                                        rowBuilder.AddComponentParameter(99, "Row", true);
                                        rowBuilder.AddComponentParameter(100, "AlignItems", (AlignItems?)AlignItems.Stretch);
                                        rowBuilder.AddComponentParameter(101, "Spacing", 1);
                                        rowBuilder.AddAttribute(102, "ChildContent", (RenderFragment)(typeBuilder =>
                                        {
                                            typeBuilder.OpenComponent<MudIcon>(103);
                                            typeBuilder.AddComponentParameter(104, "Icon", PickupIcon);
                                            typeBuilder.AddComponentParameter(105, "Color", Color.Primary);
                                            typeBuilder.CloseComponent();

                                            typeBuilder.OpenComponent<MudText>(107);
                                            typeBuilder.AddComponentParameter(108, "Typo", Typo.body1);
                                            typeBuilder.AddAttribute(109, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(110, ShareLibrary.Helper.GetDescription(item.OrderType))));
                                            typeBuilder.CloseComponent();
                                        }));
                                        rowBuilder.CloseComponent();

                                        rowBuilder.OpenComponent<MudText>(112);
                                        rowBuilder.AddComponentParameter(113, "Align", Align.End);
                                        rowBuilder.AddComponentParameter(114, "Typo", Typo.body1);
                                        rowBuilder.AddComponentParameter(115, "Color", Color.Secondary);
                                        rowBuilder.AddAttribute(116, "ChildContent", (RenderFragment)(textBuilder =>
                                        {
                                            // A desired time, stored in UTC, wins and is converted
                                            // to the local time zone. Without one, the helper's
                                            // pickup time is shown.
                                            var orderTime = item.DesiredDateTimeUtC.HasValue
                                                ? item.DesiredDateTimeUtC.Value.ToLocalTime()
                                                : ShareLibrary.Helper.GetOrderTimeToPickup(item);

                                            textBuilder.AddContent(117, orderTime.ToString("MM/dd hh:mm tt") ?? "");
                                        }));
                                        rowBuilder.CloseComponent();
                                    }));
                                    stackBuilder.CloseComponent();
                                }

                                // Items and total
                                stackBuilder.OpenComponent<MudStack>(118);
                                stackBuilder.AddComponentParameter(119, "Row", true);
                                stackBuilder.AddComponentParameter(120, "AlignItems", (AlignItems?)AlignItems.Stretch);
                                stackBuilder.AddComponentParameter(121, "Spacing", 1);
                                stackBuilder.AddComponentParameter(122, "Justify", (Justify?)Justify.SpaceBetween);
                                stackBuilder.AddAttribute(123, "ChildContent", (RenderFragment)(rowBuilder =>
                                {
                                    rowBuilder.OpenComponent<MudText>(124);
                                    rowBuilder.AddComponentParameter(125, "Align", Align.Start);
                                    rowBuilder.AddComponentParameter(126, "Typo", Typo.body1);
                                    // Item count and total share one row, split to opposite edges
                                    // by SpaceBetween.
                                    rowBuilder.AddAttribute(127, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(128, $"{item.TotalItems} items")));
                                    rowBuilder.CloseComponent();

                                    rowBuilder.OpenComponent<MudText>(130);
                                    rowBuilder.AddComponentParameter(131, "Align", Align.End);
                                    rowBuilder.AddComponentParameter(132, "Typo", Typo.body1);
                                    rowBuilder.AddComponentParameter(133, "Color", Color.Secondary);
                                    // "C2" formats the amount as currency with two decimals for
                                    // the current culture; for example, 12.5 shows as $12.50 under
                                    // en-US.
                                    rowBuilder.AddAttribute(134, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(135, item.TotalAmt.ToString("C2"))));
                                    rowBuilder.CloseComponent();
                                }));
                                stackBuilder.CloseComponent();

                                // Preparer
                                if (item.PreparerPerson is not null)
                                {
                                    // The row appears only when a preparer is set, and this
                                    // matches the condition that triggers the confirmation dialog
                                    // in OnOrderSelect.
                                    stackBuilder.OpenComponent<MudStack>(136);
                                    stackBuilder.AddComponentParameter(137, "Row", true);
                                    stackBuilder.AddComponentParameter(138, "AlignItems", (AlignItems?)AlignItems.Stretch);
                                    stackBuilder.AddComponentParameter(139, "Spacing", 1);
                                    stackBuilder.AddComponentParameter(140, "Justify", (Justify?)Justify.SpaceBetween);
                                    stackBuilder.AddAttribute(141, "ChildContent", (RenderFragment)(rowBuilder =>
                                    {
                                        rowBuilder.OpenComponent<MudText>(142);
                                        rowBuilder.AddComponentParameter(143, "Align", Align.Start);
                                        rowBuilder.AddComponentParameter(144, "Typo", Typo.body1);
                                        rowBuilder.AddAttribute(145, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(146, "Prepared by:")));
                                        rowBuilder.CloseComponent();

                                        rowBuilder.OpenComponent<MudText>(148);
                                        rowBuilder.AddComponentParameter(149, "Align", Align.End);
                                        rowBuilder.AddComponentParameter(150, "Typo", Typo.body1);
                                        rowBuilder.AddComponentParameter(151, "Color", Color.Secondary);
                                        rowBuilder.AddAttribute(152, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(153, item.PreparerPerson?.FullName ?? "")));
                                        rowBuilder.CloseComponent();
                                    }));
                                    stackBuilder.CloseComponent();
                                }
                            }));
                            bodyBuilder.CloseComponent();
                        }));
                        orderCardBuilder.CloseComponent();

                        // Open button
                        orderCardBuilder.OpenComponent<MudCardActions>(155);
                        orderCardBuilder.AddAttribute(156, "ChildContent", (RenderFragment)(actionsBuilder =>
                        {
                            // Full-width button bound to the same onOpen callback as the card's
                            // link.
                            actionsBuilder.OpenComponent<MudButton>(157);
                            actionsBuilder.AddComponentParameter(158, "Color", Color.Primary);
                            actionsBuilder.AddComponentParameter(159, "Variant", Variant.Filled);
                            actionsBuilder.AddComponentParameter(160, "FullWidth", true);
                            actionsBuilder.AddComponentParameter(161, "OnClick", onOpen);
                            actionsBuilder.AddComponentParameter(162, "Size", MudBlazor.Size.Medium);
                            actionsBuilder.AddAttribute(163, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(164, "Open Order")));
                            actionsBuilder.CloseComponent();
                        }));
                        orderCardBuilder.CloseComponent();
                    }));
                    linkBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Removing the handlers stops the notification service from keeping this component alive
        /// and triggering fetches after it has left the page.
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
            // Kept in its own try so that the reference is still released if unsubscribing throws.
            // dotNetRef is null when the component never finished a first render.
            try
            {
                dotNetRef?.Dispose();
            }
            catch
            {

            }
        }
    }
}
