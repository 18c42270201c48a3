/*
 * Shows the restaurant order board as four tabs (take-out, dining, pickup, delivery), each with a
 * count badge, once the user passes the board permission check. On init it hooks one refresh
 * handler to three notification events, starts the SignalR service, closes the layout drawer,
 * checks the permission and starts FetchData. Each notification re-runs FetchData. FetchData loads
 * station settings once, reads per-type order totals and the table list for that location, then
 * sets loaded and re-renders. The render tree is built by hand, and the selected tab index is kept
 * in the shared UI state service. Dispose removes the three subscriptions.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Components.Layout;
using Pos.Services;
using ShareServices.ClientServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using static MudBlazor.CategoryTypes;
using static MudBlazor.Colors;
using ComponentBase = Microsoft.AspNetCore.Components.ComponentBase; // CategoryTypes (MudBlazor 8) has its own ComponentBase

namespace Pos.Components.Pages.Restaurant
{
    [Layout(typeof(PosScreenLayout))]
    [Route("/mainboard")]
    public class Board : ComponentBase, IDisposable
    {
        [CascadingParameter] public PosScreenLayout? layout { get; set; }

        [Inject] private IDialogService dialogService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private ILanguageContainerService languageContainerService { get; set; }
        [Inject] private ISnackbar snackbar { get; set; }
        [Inject] private IConfiguration config { get; set; }
        [Inject] private IOrderService service { get; set; }
        [Inject] private ISignalRNotificationsService signalRNotificationsService { get; set; }
        [Inject] private INotificationService notificationService { get; set; }
        [Inject] private IStationSettingsService stationSettingsService { get; set; }
        [Inject] private ISectionTableService sectionTableService { get; set; }
        [Inject] private IPosUiStateService uiState { get; set; }
        [Inject] private ICheckPermissionsService checkPermissionsService { get; set; }

        /// <summary>
        /// Query object for the order totals, rebuilt from scratch on every FetchData call.
        /// </summary>
        private GenericModel<OrderDTOMini> model { get; set; }
        /// <summary>
        /// Cached after the first successful load; its LocationId scopes both the order and the
        /// table queries.
        /// </summary>
        private StationSettingsTB? stationSettings { get; set; }
        public int TakeOutAmt { get; set; }
        public int DeliveryAmt { get; set; }
        public int PickUpAmt { get; set; }
        /// <summary>
        /// Unlike the other three badges, this one comes from the table list rather than from order
        /// totals.
        /// </summary>
        public int DineInAmt { get; set; }
       
        public static readonly OrderType[] TabOrderTypes =
        {
            OrderType.takeOut,
            OrderType.delivery,
            OrderType.pickup,
            OrderType.DineIn
        };

        /// <summary>
        /// Set by the reference capture in BuildTabs; it stays null until the tabs have actually
        /// rendered.
        /// </summary>
        private MudTabs? _tabs;

        /// <summary>
        /// Starts false, so a failed or throwing permission check shows the warning alert instead
        /// of the tabs.
        /// </summary>
        public bool showModule { get; set; } = false;
        /// <summary>
        /// Until this is true, BuildRenderTree emits only the style block.
        /// </summary>
        public bool loaded { get; set; } = false;
        protected override async Task OnInitializedAsync()
        {
            // All three events share one handler that ignores the order id and reloads every
            // count.
            notificationService.OnNewOrderNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderStatusNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderItemNotificationEvent += SignalRNotificationsService_ChangeOrderStatusNotificationEvent;

            await signalRNotificationsService.StartAsync();
            await layout?.OpenDrawer(false);


            try
            {
                // Any exception is swallowed and leaves showModule false.
                showModule = await checkPermissionsService.CheckPermission(RolePermissionType.boardOrders, true);

            }
            catch (Exception)
            {

            }

            // FetchData sets loaded and triggers its own re-render through InvokeAsync when it
            // finishes.
            FetchData();

            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Skipped when the first render produced no tabs, for example before loaded is set or
            // without permission.
            if (firstRender && _tabs is not null)
            {
                try
                {
                    _tabs.ActivatePanel(uiState.RestaurantBoardTabIndex, false);
                }
                catch (Exception)
                {

                }
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Stores the index in uiState, where BuildTabs and OnAfterRenderAsync read it back.
        /// </summary>
        private void OnTabIndexChanged(int index)
        {
            uiState.RestaurantBoardTabIndex = index;
        }

        /// <summary>
        /// Notifications may arrive off the render thread, so FetchData re-renders through
        /// InvokeAsync rather than calling StateHasChanged directly.
        /// </summary>
        private void SignalRNotificationsService_ChangeOrderStatusNotificationEvent(Guid orderId)
        {
            FetchData();
        }

        /// <summary>
        /// The inner catch swallows every error and keeps the previous counts. The finally still
        /// sets loaded and re-renders, so the page never stays blank.
        /// </summary>
        protected async Task FetchData()
        {
            try
            {
                try
                {
                    // Fetched only once. If it returns null, reading LocationId below throws, that
                    // error is caught, and the counts keep their old values.
                    stationSettings = stationSettings ?? await stationSettingsService.GetFirstAsync();

                    // The window runs from yesterday's to today's midnight in UTC. A call at any
                    // hour of UTC day D gives FromDate = D-1 00:00 and ToDate = D 00:00.
                    model = new GenericModel<OrderDTOMini>()
                    {
                        FromDate = DateTime.UtcNow.Date.AddDays(-1),
                        ToDate = DateTime.UtcNow.Date,
                        PagAmt = int.MaxValue,
                    };

                    model.Reload = false;
                    model.ErrorMsg = null;


                    model.Data = new OrderDTOMini();

                    // Completed and cancelled orders are included, so the badges count more than
                    // open orders.
                    model.OrderStatus = new List<OrderStatus> { OrderStatus.placed, OrderStatus.accepted, OrderStatus.ready, OrderStatus.outForDelivery, OrderStatus.completed, OrderStatus.cancelled };

                    model.ParentId = stationSettings.LocationId;

                    var ordersAmount = await service.GetOrdersAmoutByTypeAsync(model);

                    // A type missing from the result gives 0. If a type appears twice, only its
                    // first entry is used.
                    TakeOutAmt = ordersAmount?.Where(x => x.OrderType == OrderType.takeOut)?.FirstOrDefault()?.Total ?? 0;
                    DeliveryAmt = ordersAmount?.Where(x => x.OrderType == OrderType.delivery)?.FirstOrDefault()?.Total ?? 0;

                    PickUpAmt = ordersAmount?.Where(x => x.OrderType == OrderType.pickup)?.FirstOrDefault()?.Total ?? 0;

                    // Awaited inside the try so the dine-in badge is updated before the finally
                    // re-renders.
                    await FetchOpenTablesAmt();

                }
                catch
                {

                }

            }
            finally
            {
                loaded = true;
                await InvokeAsync(StateHasChanged);
            }

        }

        #region Open Tables

        /// <summary>
        /// Has its own catch, so a table lookup failure keeps the last DineInAmt while the order
        /// counts are still set.
        /// </summary>
        private async Task FetchOpenTablesAmt()
        {
            try
            {
                // This local model shadows the order query field of the same name.
                var model = new GenericModel<SectionTableDTO>()
                {
                    Data = new SectionTableDTO(),
                    PagIdx = 0,
                    PagAmt = 1000,
                    LocationId = stationSettings?.LocationId ?? null
                };

                var data = await sectionTableService.SearchAsync(model);

                // Counts the tables whose status is closed. For example, 3 closed tables out of 12
                // gives a badge of 3.
                DineInAmt = data?.Ldata?.Count(x => x.TableStatus == TableStatus.closed) ?? 0;

            }
            catch 
            {
               
            }
            
        }

        #endregion

        /// <summary>
        /// Without these removals, the notification service would keep calling FetchData on a
        /// disposed component.
        /// </summary>
        public void Dispose()
        {
            notificationService.OnNewOrderNotificationEvent -= SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderStatusNotificationEvent -= SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
            notificationService.OnChangeOrderItemNotificationEvent -= SignalRNotificationsService_ChangeOrderStatusNotificationEvent;
        }

        #region Layout

        /// <summary>
        /// Applied to the tabs and to every panel so they fill the grid.
        /// </summary>
        private const string FullSizeStyle = "width:100%!important;height:100%!important;";

        /// <summary>
        /// Inner SVG markup passed as each MudTabPanel's Icon parameter.
        /// </summary>
        private const string TakeOutIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5.26,11h13.48l-0.67,9H5.93L5.26,11z M9.02,4h5.95L19,7.38l1.59-1.59L22,7.21 L19.21,10H4.79L2,7.21l1.41-1.41L5,7.38L9.02,4z\" fill-rule=\"evenodd\"/></g>";

        private const string DiningIcon = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><path d=\"M20,2H4C2.9,2,2,2.9,2,4v16c0,1.1,0.9,2,2,2h16c1.1,0,2-0.9,2-2V4C22,2.9,21.1,2,20,2z M11,10.3c0,0.93-0.64,1.71-1.5,1.93 V19H8v-6.77c-0.86-0.22-1.5-1-1.5-1.93V6.5C6.5,6.22,6.72,6,7,6s0.5,0.22,0.5,0.5V9h0.75V6.5c0-0.28,0.22-0.5,0.5-0.5 s0.5,0.22,0.5,0.5V9H10V6.5C10,6.22,10.23,6,10.5,6C10.78,6,11,6.22,11,6.5V10.3z M15.58,12.59l-0.08,0.03V19H14v-6.38l-0.08-0.04 c-0.97-0.47-1.67-1.7-1.67-3.18c0-1.88,1.13-3.4,2.5-3.4c1.38,0,2.5,1.53,2.5,3.41C17.25,10.89,16.55,12.12,15.58,12.59z\"/></g>";

        private const string PickUpIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M18 6h-2c0-2.21-1.79-4-4-4S8 3.79 8 6H6c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2zm-8 4c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2zm2-6c1.1 0 2 .9 2 2h-4c0-1.1.9-2 2-2zm4 6c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2z\"/></g>";

        private const string DeliveryIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M19,7c0-1.1-0.9-2-2-2h-3v2h3v2.65L13.52,14H10V9H6c-2.21,0-4,1.79-4,4v3h2c0,1.66,1.34,3,3,3s3-1.34,3-3h4.48L19,10.35V7 z M7,17c-0.55,0-1-0.45-1-1h2C8,16.55,7.55,17,7,17z\"/><rect height=\"2\" width=\"5\" x=\"5\" y=\"6\"/><path d=\"M19,13c-1.66,0-3,1.34-3,3s1.34,3,3,3s3-1.34,3-3S20.66,13,19,13z M19,17c-0.55,0-1-0.45-1-1s0.45-1,1-1s1,0.45,1,1 S19.55,17,19,17z\"/></g></g>";

        /// <summary>
        /// The style block is emitted before the loaded check, so it is present on every render,
        /// including the empty first one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\r\n    .mud-tabs-panels {\r\n        height: 100% !important;\r\n        width: 100% !important;\r\n    }\r\n</style>");

            if (!loaded)
            {
                return;
            }

            if (!showModule)
            {
                builder.OpenComponent<MudAlert>(1);
                builder.AddComponentParameter(2, "Severity", Severity.Warning);
                builder.AddComponentParameter(3, "Dense", true);
                builder.AddComponentParameter(4, "Class", "mt-1");
                // The alert text comes from the localization key msgNonPermissions.
                builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddContent(0, languageContainerService.Keys["msgNonPermissions"]);
                }));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudGrid>(6);
            builder.AddComponentParameter(7, "Style", "width:100%!important;height:98%!important;padding:0px!important;margin:0px!important;overflow-y:auto;padding-top:10px!important;");
            // The tabs are built in a separate method so the grid's child content stays a plain
            // RenderFragment.
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildTabs);
            builder.CloseComponent();
        }

        private void BuildTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTabs>(0);
            builder.AddComponentParameter(1, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, OnTabIndexChanged));
            builder.AddComponentParameter(9, "ActivePanelIndex", uiState.RestaurantBoardTabIndex); // the tabs render after OnAfterRenderAsync's first render
            builder.AddComponentParameter(2, "Elevation", 2);
            builder.AddComponentParameter(3, "Rounded", true);
            builder.AddComponentParameter(4, "Centered", true);
            builder.AddComponentParameter(5, "Position", Position.Top);
            builder.AddComponentParameter(6, "Style", FullSizeStyle);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(panels =>
            {
                // The panel order (take-out, dining, pickup, delivery) defines tab indexes 0 to 3,
                // which are the values stored in RestaurantBoardTabIndex.
                AddTabPanel(panels, 0, TakeOutIcon, "TAKE OUT", TakeOutAmt, OrdersContent(OrderType.takeOut));
                AddTabPanel(panels, 1, DiningIcon, "DINING", DineInAmt, dining =>
                {
                    // Dining shows the table component BoardDining instead of an order list.
                    dining.OpenComponent<BoardDining>(0);
                    dining.CloseComponent();
                });
                AddTabPanel(panels, 2, PickUpIcon, "PICKUP", PickUpAmt, OrdersContent(OrderType.pickup));
                AddTabPanel(panels, 3, DeliveryIcon, "DELIVERY", DeliveryAmt, OrdersContent(OrderType.delivery));
            }));
            // Captures the MudTabs instance so OnAfterRenderAsync can activate the saved panel.
            builder.AddComponentReferenceCapture(8, value => _tabs = (MudTabs)value);
            builder.CloseComponent();
        }

        private static void AddTabPanel(RenderTreeBuilder builder, int sequence, string icon, string text, int badge, RenderFragment content)
        {
            // The region gives each panel its own sequence space, so the inner numbers 0 to 6
            // repeat safely across the four calls.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTabPanel>(0);
            builder.AddComponentParameter(1, "Icon", icon);
            builder.AddComponentParameter(2, "Text", text);
            builder.AddComponentParameter(3, "Style", FullSizeStyle);
            // The count is boxed because BadgeData receives an object value.
            builder.AddComponentParameter(4, "BadgeData", (object)badge);
            builder.AddComponentParameter(5, "BadgeColor", Color.Dark);
            builder.AddComponentParameter(6, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns a fragment that captures orderType, so each tab's Orders component receives its
        /// own type.
        /// </summary>
        private static RenderFragment OrdersContent(OrderType orderType) => builder =>
        {
            builder.OpenComponent<Orders>(0);
            builder.AddComponentParameter(1, "OrderType", orderType);
            builder.CloseComponent();
        };

        #endregion
    }
}
