/*
 * Decouples the code that announces something from the code that reacts to it within one process.
 * A caller invokes a method, and every handler subscribed to the matching event runs synchronously
 * on the caller's thread before the method returns. The void methods are plain triggers. The
 * Task-returning ones have the Func<T, Task> shape that SignalRNotificationsService passes
 * straight to HubConnection.On, so hub messages arrive here. When an event has no subscriber it is
 * null, and the call does nothing.
 */
using DBModel;
using Microsoft.AspNetCore.SignalR.Client;

namespace ShareServices.ClientServices
{
    /// <summary>
    /// In-process event hub: each method raises its event to the components and services subscribed to it.
    /// </summary>
    public class NotificationService : INotificationService
    {
        /// <summary>
        /// The instance holds a reference to every handler added and keeps raising to it, so a
        /// subscriber that goes away must unsubscribe with -= or it keeps receiving calls.
        /// </summary>
        public event Action<string>? OnSearchProductNotify;
        public event Action? OnOpenCloseCategoriesNotify;
        public event Action<CategoryLightDTO>? OnCategorySelectedNotify;
        public event Action? OnCustomerChangeNotify;
        public event Action? OnCheckStationRegistration;
        public event Action<Guid>? OnStationRegistrationInvalid;
        public event Action? OnStartUpReady;
        public event Action<string>? OnNavigationManager;
        public event Action<string>? OnInvalidLicenseNotificationEvent;
        public event Action? OnLicenseExpiringNotificationEvent;
        public event Action? OnDeviceRegistrationError;
        public event Action? OnDeviceContinueSuccess;
        /// <summary>
        /// Carries the hub connection's state. SignalRNotificationsService raises it after a start
        /// attempt and on its Reconnecting, Reconnected and Closed callbacks.
        /// </summary>
        public event Action<HubConnectionState>? OnDeviceConnectionStatusChange;
        public event Action<Guid>? OnDeviceRegistrationNotificationEvent;
        public event Action<Guid>? OnNewOrderNotificationEvent;
        public event Action<Guid>? OnChangeOrderStatusNotificationEvent;
        public event Action<Guid>? OnChangeOrderItemNotificationEvent;
        public event Action<Guid>? OnPrintOrderReceiptNotificationEvent;
        public event Action<Guid>? OnPrintOrderReceiptNoTotalsNotificationEvent;
        public event Action<Guid>? OnPrintSelectedLabelsReceiptNotificationEvent;
        public event Action<Guid>? OnPrintKitchenProductsNotificationEvent;
        public event Action<string>? OnPrintFailureNotificationEvent;
        public event Action? OnBusinessChangeNotificationEvent;

        /// <summary>
        /// If a handler throws, the remaining handlers of the same event do not run, and the
        /// exception reaches the caller of this method.
        /// </summary>
        public void SearchProductNotify(string message) => OnSearchProductNotify?.Invoke(message);
        public void OpenCloseCategoriesNotify() => OnOpenCloseCategoriesNotify?.Invoke();
        public void CategorySelectedNotify(CategoryLightDTO category) => OnCategorySelectedNotify?.Invoke(category);
        public void CustomerChangeNotify() => OnCustomerChangeNotify?.Invoke();
        public void StationRegistrationInvalid(Guid deviceId) => OnStationRegistrationInvalid?.Invoke(deviceId);
        public void CheckStationRegistration() => OnCheckStationRegistration?.Invoke();
        public void StartUpReady() => OnStartUpReady?.Invoke();
        public void NavigationManager(string url) => OnNavigationManager?.Invoke(url);
        public void DeviceRegistrationError() => OnDeviceRegistrationError?.Invoke();
        public void DeviceContinueSuccess() => OnDeviceContinueSuccess?.Invoke();
        public void PrintFailureNotify(string message) => OnPrintFailureNotificationEvent?.Invoke(message);

        /// <summary>
        /// Each of these wraps the raise in Raise so the member can be bound as a hub handler. The
        /// subscribers have already run by the time the Task is handed back.
        /// </summary>
        public Task OnInvalidLicenseNotification(string message) => Raise(() => OnInvalidLicenseNotificationEvent?.Invoke(message));
        public Task OnLicenseExpiringNotification() => Raise(() => OnLicenseExpiringNotificationEvent?.Invoke());
        public Task DeviceConnectionStatusChange(HubConnectionState state) => Raise(() => OnDeviceConnectionStatusChange?.Invoke(state));
        public Task OnDeviceRegistrationNotification(Guid deviceId) => Raise(() => OnDeviceRegistrationNotificationEvent?.Invoke(deviceId));
        public Task NewOrderNotification(Guid orderId) => Raise(() => OnNewOrderNotificationEvent?.Invoke(orderId));
        public Task ChangeOrderStatusNotification(Guid orderId) => Raise(() => OnChangeOrderStatusNotificationEvent?.Invoke(orderId));
        public Task ChangeOrderItemNotification(Guid orderId) => Raise(() => OnChangeOrderItemNotificationEvent?.Invoke(orderId));
        public Task PrintOrderReceiptNotification(Guid orderId) => Raise(() => OnPrintOrderReceiptNotificationEvent?.Invoke(orderId));
        public Task PrintOrderReceiptNoTotalsNotification(Guid orderId) => Raise(() => OnPrintOrderReceiptNoTotalsNotificationEvent?.Invoke(orderId));
        public Task PrintSelectedLabelsReceiptNotification(Guid orderId) => Raise(() => OnPrintSelectedLabelsReceiptNotificationEvent?.Invoke(orderId));
        public Task PrintKitchenProductsNotification(Guid orderId) => Raise(() => OnPrintKitchenProductsNotificationEvent?.Invoke(orderId));
        public Task OnBusinessChangeNotification() => Raise(() => OnBusinessChangeNotificationEvent?.Invoke());

        /// <summary>
        /// The method is not async, so an exception from a subscriber is thrown straight out of the
        /// call instead of being stored in the returned Task. When no exception occurs, the Task is
        /// already completed.
        /// </summary>
        private static Task Raise(Action raise)
        {
            raise();
            return Task.CompletedTask;
        }
    }
}
