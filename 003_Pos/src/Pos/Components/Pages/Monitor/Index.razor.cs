/*
 * Shows a live dashboard of recent orders for this station, refreshed by push notifications rather
 * than polling. On start it subscribes one handler to three order events, starts the SignalR
 * service, loads the data once and starts a timer. Every load goes through FetchData, which one
 * semaphore limits to a single run at a time. The rest are display helpers that turn an order or
 * status into localized text, SVG markup or a hex colour. Dispose undoes the subscriptions and
 * frees the timer and semaphore.
 */
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Pos.Components.Layout;
using Pos.Services;
using ShareLibrary;
using ShareServices.ClientServices;
using System.Threading;


namespace Pos.Components.Pages.Monitor
{
    [Layout(typeof(Pos.Components.Layout.Monitor.MainLayout))]
    [Route("/ordersmonitor")]
    public partial class Index : ComponentBase, IDisposable
    {
        /// <summary>
        /// Cascaded from the enclosing layout; null when no layout supplies a value.
        /// </summary>
        [CascadingParameter]
        public BlankLayout? layout { get; set; }
        [Inject]
        IOrderService service { get; set; }
        public bool isLoading { get; set; } = true;
        /// <summary>
        /// Status filter sent with every search; filled once, on the first fetch.
        /// </summary>
        List<OrderStatus> orderStatus { get; set; } = new List<OrderStatus>();

        [Inject]
        ISignalRNotificationsService? signalRNotificationsService { get; set; }
        [Inject]
        ShareServices.ClientServices.INotificationService? notificationService { get; set; }
        [Inject]
        IStationSettingsService stationSettingsService { get; set; }

        /// <summary>
        /// Loaded once and then reused; if the lookup returns null it is retried on the next fetch.
        /// </summary>
        StationSettingsTB? stationSettings;

        private System.Timers.Timer _timer;
        /// <summary>
        /// Holds one slot, so at most one FetchData runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _fetchGate = new SemaphoreSlim(1, 1);
        GenericModel<OrderDTOMini>? model;

        protected override async Task OnInitializedAsync()
        {
            // All three events share one handler, so Dispose can remove each subscription with the
            // same method.
            notificationService.OnNewOrderNotificationEvent += SignalRNotificationsService_OrderNotificationEvent;
            notificationService.OnChangeOrderStatusNotificationEvent += SignalRNotificationsService_OrderNotificationEvent;
            notificationService.OnChangeOrderItemNotificationEvent += SignalRNotificationsService_OrderNotificationEvent;

            await signalRNotificationsService.StartAsync();

            await FetchData();

            // Fires every 60 seconds and only re-renders; it never calls FetchData, so data
            // changes only through notifications.
            _timer = new System.Timers.Timer(60000);
            _timer.AutoReset = true;
            _timer.Elapsed += async (_, _) =>
            {
                // Skips the re-render while the app is not in the foreground.
                if (!HardwareShared.AppLifecycle.IsForeground) return;
                // Elapsed runs off the renderer's thread, so InvokeAsync is needed, and a failure
                // after disposal is ignored.
                try { await InvokeAsync(StateHasChanged); }
                catch (Exception) { }
            };
            _timer.Start();

            await base.OnInitializedAsync();
        }



        /// <summary>
        /// Runs FetchData without awaiting it so the notification source is not blocked, and
        /// swallows its errors. The order id is not used; every event reloads the whole list.
        /// </summary>
        void SignalRNotificationsService_OrderNotificationEvent(Guid orderId)
        {
            _ = Task.Run(async () =>
            {
                try { await FetchData(); }
                catch (Exception) { }
            });
        }

        async Task FetchData()
        {
            // A zero timeout returns false at once if a fetch is already running, so overlapping
            // notifications are dropped, not queued.
            if (!await _fetchGate.WaitAsync(0))
                return;
            try
            {
                try
                {
                    if (this.orderStatus.Count <= 0)
                    {
                        // Distinct removes enum names that share a value, and only values below 8
                        // are kept.
                        foreach (OrderStatus status in Enum.GetValues(typeof(OrderStatus)).Cast<OrderStatus>().Distinct())
                        {
                            if ((int)status < 8)
                                this.orderStatus.Add(status);
                        }
                    }

                    stationSettings ??= await stationSettingsService.GetFirstAsync();

                    // The search covers a two-day window, from 24 hours before now to 24 hours
                    // after, and is capped at 1000 rows.
                    var model = new GenericModel<OrderDTOMini>()
                    {
                        FromDate = DateTime.Now.AddDays(-1),
                        ToDate = DateTime.Now.AddDays(1),
                        PagAmt = 1000,
                        Reload = false,
                        ErrorMsg = null,
                        Data = new OrderDTOMini(),
                        OrderStatus = this.orderStatus,
                        OrderTypes = stationSettings?.OrderTypes,
                        ParentId = stationSettings?.LocationId
                    };

                    var data = await service.SearchForDashBoardAsync(model);

                    // A null result keeps the previous model, so the page keeps its last good
                    // list.
                    if (data is not null)
                        this.model = data;
                }
                catch (Exception) { }
            }
            finally
            {
                // The finally block clears the loading flag even if the search threw, then
                // releases the gate before the re-render so a new fetch can start.
                isLoading = false;
                _fetchGate.Release();
                await InvokeAsync(StateHasChanged);
            }
        }

        DateTime GetOrderMoment(OrderDTOMini item)
        {
            try
            {
                // Non-carry orders prefer the desired UTC time converted to local time and fall
                // back to the helper when it is null; carry orders always use the helper. Any
                // exception yields the current time.
                return item.OrderType != OrderType.ToCarry
                    ? item.DesiredDateTimeUtC?.ToLocalTime() ?? ShareLibrary.Helper.GetOrderTimeToPickup(item)
                    : ShareLibrary.Helper.GetOrderTimeToPickup(item);
            }
            catch
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// For example, n = 1 uses the "Item" key and n = 0 or 3 uses "Items", giving "3 " followed
        /// by the plural text.
        /// </summary>
        string ItemsLabel(int n) => $"{n} {(n == 1 ? languageContainerService.Keys["Item"] : languageContainerService.Keys["Items"])}";

        string GetWhoLabel(OrderDTOMini item)
        {
            // Dine-in orders are labelled by table; every other type by customer.
            return item.OrderType == OrderType.InMyRestaurant
                ? languageContainerService.Keys["Table"]
                : languageContainerService.Keys["Customer"];
        }

        string GetWhoValue(OrderDTOMini item)
        {
            try
            {
                if (item.OrderType == OrderType.InMyRestaurant)
                {
                    string table = item.IdentifierName ?? "";
                    string server = item.Server?.FullName ?? "";
                    // A table "T4" with server "S" gives "T4 - S"; a blank server name gives just
                    // "T4".
                    return string.IsNullOrWhiteSpace(server) ? table : $"{table} - {server}";
                }
                // Takes the first non-null name in order: delivery person, customer, identifier,
                // then empty.
                return item.DeliveryPerson?.FullName
                    ?? item.Customer?.Person?.FullName
                    ?? item.IdentifierName
                    ?? "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns inline SVG path markup for an icon; any type not listed gets the last, default
        /// fragment.
        /// </summary>
        string GetOrderTypeIcon(OrderType orderType) => orderType switch
        {
            OrderType.ToCarry => "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M19,7c0-1.1-0.9-2-2-2h-3v2h3v2.65L13.52,14H10V9H6c-2.21,0-4,1.79-4,4v3h2c0,1.66,1.34,3,3,3s3-1.34,3-3h4.48L19,10.35V7 z M7,17c-0.55,0-1-0.45-1-1h2C8,16.55,7.55,17,7,17z\"/><rect height=\"2\" width=\"5\" x=\"5\" y=\"6\"/><path d=\"M19,13c-1.66,0-3,1.34-3,3s1.34,3,3,3s3-1.34,3-3S20.66,13,19,13z M19,17c-0.55,0-1-0.45-1-1s0.45-1,1-1s1,0.45,1,1 S19.55,17,19,17z\"/></g></g>",
            OrderType.InMyRestaurant => "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11 9H9V2H7v7H5V2H3v7c0 2.12 1.66 3.84 3.75 3.97V22h2.5v-9.03C11.34 12.84 13 11.12 13 9V2h-2v7zm5-3v8h2.5v8H21V2c-2.76 0-5 2.24-5 4z\"/>",
            OrderType.DoDelivery => "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M2 17h20v2H2zm11.84-9.21c.1-.24.16-.51.16-.79 0-1.1-.9-2-2-2s-2 .9-2 2c0 .28.06.55.16.79C6.25 8.6 3.27 11.93 3 16h18c-.27-4.07-3.25-7.4-7.16-8.21z\"/>",
            _ => "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M18 6h-2c0-2.21-1.79-4-4-4S8 3.79 8 6H6c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2zm-8 4c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2zm2-6c1.1 0 2 .9 2 2h-4c0-1.1.9-2 2-2zm4 6c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2z\"/></g>"
        };

        string GetStatusLabel(OrderStatus status)
        {
            try
            {
                // Known statuses use localized keys, and Pending is upper-cased. Others use the
                // enum description in upper case.
                return status switch
                {
                    OrderStatus.Waiting => languageContainerService.Keys["Waiting"],
                    OrderStatus.Cooking => languageContainerService.Keys["Cooking"],
                    OrderStatus.Ready => languageContainerService.Keys["Ready"],
                    OrderStatus.OutForDelivery => languageContainerService.Keys["OutForDelivery"],
                    OrderStatus.Served => languageContainerService.Keys["Served"],
                    OrderStatus.OnHold => languageContainerService.Keys["OnHold"],
                    OrderStatus.Pending => languageContainerService.Keys["Pending"]?.ToUpper(),
                    _ => ShareLibrary.Helper.GetDescription(status)?.ToUpper() ?? ""
                };
            }
            catch { }
            // Reached only when the switch threw, for example on a missing key; falls back to the
            // description.
            return ShareLibrary.Helper.GetDescription(status)?.ToUpper() ?? "";
        }

        /// <summary>
        /// Groups statuses into shared hex colours, and any unlisted status gets the grey default.
        /// </summary>
        public string GetStatusAccentColor(OrderStatus status) => status switch
        {
            OrderStatus.Pending or OrderStatus.Waiting => "#3B82F6",
            OrderStatus.OnHold => "#8B5CF6",
            OrderStatus.Cooking => "#F59E0B",
            OrderStatus.Ready => "#10B981",
            OrderStatus.OutForDelivery => "#06B6D4",
            OrderStatus.Delivered or OrderStatus.Served => "#22C55E",
            OrderStatus.Cancelled or OrderStatus.Rejected or OrderStatus.RefundRequest or OrderStatus.Refund => "#EF4444",
            _ => "#64748B"
        };

        public void Dispose()
        {
            // Wrapped in try so Dispose never throws, even if the services were already torn down.
            try
            {
                notificationService.OnNewOrderNotificationEvent -= SignalRNotificationsService_OrderNotificationEvent;
                notificationService.OnChangeOrderStatusNotificationEvent -= SignalRNotificationsService_OrderNotificationEvent;
                notificationService.OnChangeOrderItemNotificationEvent -= SignalRNotificationsService_OrderNotificationEvent;
                _timer?.Stop();
                _timer?.Dispose();
                // Disposed last, after the timer, since no new fetch can start once the events are
                // unsubscribed.
                _fetchGate.Dispose();
            }
            catch (Exception) { }
        }
    }
}
