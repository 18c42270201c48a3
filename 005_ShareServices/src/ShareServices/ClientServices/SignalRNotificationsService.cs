/*
 * Owns this client's single SignalR HubConnection and bridges it to INotificationService. Build
 * attaches every incoming-message handler and the lifecycle callbacks, so each connection it
 * creates behaves the same. OnConnectAsync swaps in a connection for a given URL, and StartAsync
 * creates a default one on first use and starts it. Both run under a one-slot semaphore, so a
 * replace and a start never interleave. Outgoing calls pass through SendAsync.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace ShareServices.ClientServices
{
    /// <summary>
    /// Connection to the server's hub ({ApiUrl}/signalRHub). What the server sends is raised here and through
    /// INotificationService (where the components listen); the hub calls are sent under the same names
    /// (X(id) is passed on by the server to every client as X(id)).
    /// </summary>
    public class SignalRNotificationsService : ISignalRNotificationsService
    {
        private readonly INotificationService notificationService;
        /// <summary>
        /// Whoever holds this slot may dispose, rebuild or start HubConnection without another
        /// caller seeing it half-replaced. It is released in finally, so an exception cannot leave
        /// it taken.
        /// </summary>
        private readonly SemaphoreSlim gate = new(1, 1);

        public SignalRNotificationsService(INotificationService notificationService)
        {
            this.notificationService = notificationService;
        }

        /// <summary>
        /// Null until OnConnectAsync or StartAsync first runs. OnConnectAsync can later replace it
        /// with a new instance.
        /// </summary>
        public HubConnection? HubConnection { get; private set; }

        public event Action<Guid>? OnNewOrderNotificationEvent;
        public event Action<Guid>? OnChangeOrderStatusNotificationEvent;
        public event Action<Guid>? OnChangeOrderItemNotificationEvent;

        /// <summary>
        /// Connects to the given hub, replacing any previous connection (after enrolment or a change of server).
        /// </summary>
        public async Task OnConnectAsync(string hubUrl)
        {
            // Unlike StartAsync, a failed start here is not caught. The exception reaches the
            // caller after the resulting state has been reported.
            await gate.WaitAsync();
            try
            {
                // The old connection is disposed before its replacement is built, so its handlers
                // stop delivering messages.
                if (HubConnection != null)
                    await HubConnection.DisposeAsync();

                HubConnection = Build(hubUrl);
                await ConnectAsync();
            }
            finally
            {
                gate.Release();
            }
        }

        /// <summary>
        /// Starts the connection to this station's server (ShareLibrary.Helper.BaseAddress) unless it is already up;
        /// either way the connection's state is reported.
        /// </summary>
        public async Task StartAsync()
        {
            await gate.WaitAsync();
            try
            {
                // A connection is built only when none exists, so one set up by OnConnectAsync is
                // reused with its URL.
                HubConnection ??= Build(ShareLibrary.Helper.NormalizeUrl(ShareLibrary.Helper.SafeBaseAddress + "/signalRHub"));
                // The client library can start only a Disconnected connection, so for any other
                // state the current state is simply reported again.
                if (HubConnection.State == HubConnectionState.Disconnected)
                    await ConnectAsync();
                else
                    await notificationService.DeviceConnectionStatusChange(HubConnection.State);
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, leaving the connection Disconnected so a
                // later StartAsync can try again. If HttpFailureLog is null, nothing is logged.
                ShareLibrary.Helper.HttpFailureLog?.Invoke($"SignalR: no se pudo conectar ({ex.GetType().Name}: {ex.Message}).");
            }
            finally
            {
                gate.Release();
            }
        }

        private async Task ConnectAsync()
        {
            try
            {
                await HubConnection!.StartAsync();
            }
            finally
            {
                // Reported in finally, so listeners learn the state whether or not the start
                // threw.
                await notificationService.DeviceConnectionStatusChange(HubConnection!.State);
            }
        }

        private HubConnection Build(string hubUrl)
        {
            // Automatic reconnect applies only after a started connection drops. It retries with
            // the library's default delays, and Closed fires once it gives up. A failed first
            // start is not retried.
            var connection = new HubConnectionBuilder()
                .WithUrl(hubUrl)
                .WithAutomaticReconnect()
                .Build();

            // For the three order messages, this class's own event is raised first. The handler
            // then returns the NotificationService Task for the client library to await.
            connection.On<Guid>("NewOrderNotification", orderId =>
            {
                OnNewOrderNotificationEvent?.Invoke(orderId);
                return notificationService.NewOrderNotification(orderId);
            });
            connection.On<Guid>("ChangeOrderStatusNotification", orderId =>
            {
                OnChangeOrderStatusNotificationEvent?.Invoke(orderId);
                return notificationService.ChangeOrderStatusNotification(orderId);
            });
            connection.On<Guid>("ChangeOrderItemNotification", orderId =>
            {
                OnChangeOrderItemNotificationEvent?.Invoke(orderId);
                return notificationService.ChangeOrderItemNotification(orderId);
            });
            connection.On<Guid>("DeviceRegistrationNotification", notificationService.OnDeviceRegistrationNotification);
            connection.On<string>("InvalidLicenseNotification", notificationService.OnInvalidLicenseNotification);
            connection.On("LicenseExpiringNotification", notificationService.OnLicenseExpiringNotification);
            connection.On("BusinessChangeNotification", notificationService.OnBusinessChangeNotification);
            connection.On<Guid>("PrintOrderReceiptNotification", notificationService.PrintOrderReceiptNotification);
            connection.On<Guid>("PrintOrderReceiptNoTotalsNotification", notificationService.PrintOrderReceiptNoTotalsNotification);
            connection.On<Guid>("PrintSelectedLabelsReceiptNotification", notificationService.PrintSelectedLabelsReceiptNotification);
            connection.On<Guid>("PrintKitchenProductsNotification", notificationService.PrintKitchenProductsNotification);

            // These callbacks report fixed states instead of reading State, so listeners receive
            // exactly Reconnecting, Connected or Disconnected.
            connection.Reconnecting += _ => notificationService.DeviceConnectionStatusChange(HubConnectionState.Reconnecting);
            connection.Reconnected += _ => notificationService.DeviceConnectionStatusChange(HubConnectionState.Connected);
            connection.Closed += _ => notificationService.DeviceConnectionStatusChange(HubConnectionState.Disconnected);

            return connection;
        }

        // Hub calls go out only while connected; offline, the server is not told.
        private Task SendAsync(string method, object arg)
            => HubConnection?.State == HubConnectionState.Connected ? HubConnection.SendAsync(method, arg) : Task.CompletedTask;

        /// <summary>
        /// A call made while Reconnecting is dropped as well and is not replayed after Reconnected.
        /// </summary>
        public Task DeviceRegistrationNotification(Guid deviceId) => SendAsync("DeviceRegistrationNotification", deviceId);
        public Task NewOrderNotificationAsync(Guid orderId) => SendAsync("NewOrderNotification", orderId);
        public Task ChangeOrderStatusNotificationAsync(Guid orderId) => SendAsync("ChangeOrderStatusNotification", orderId);
        public Task ChangeOrderItemNotificationAsync(Guid orderId) => SendAsync("ChangeOrderItemNotification", orderId);
        public Task InvalidLicenseNotificationEventAsync(string message) => SendAsync("InvalidLicenseNotification", message);
        public Task PrintOrderReceiptAsync(Guid orderId) => SendAsync("PrintOrderReceiptNotification", orderId);
        public Task PrintOrderReceiptNoTotalsAsync(Guid orderId) => SendAsync("PrintOrderReceiptNoTotalsNotification", orderId);
        public Task PrintSelectedLabelsReceiptAsync(Guid orderId) => SendAsync("PrintSelectedLabelsReceiptNotification", orderId);
        public Task PrintKitchenProductsAsync(Guid orderId) => SendAsync("PrintKitchenProductsNotification", orderId);
    }
}
