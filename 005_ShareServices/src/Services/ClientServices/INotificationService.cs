/*
 * Defines a set of in-app notifications, pairing each of the 23 events with a method of matching
 * name that takes the same payload. Payloads are a search string, a selected CategoryLightDTO, a
 * device or order Guid, a message or URL string, or the SignalR HubConnectionState, and some
 * events carry nothing. The license, device connection and registration, order, kitchen and
 * receipt print, and business change methods return Task, while the rest return void.
 */
using DBModel;
using Microsoft.AspNetCore.SignalR.Client;

namespace ShareServices.ClientServices;

public interface INotificationService
{
    event Action<string> OnSearchProductNotify;
    event Action OnOpenCloseCategoriesNotify;
    event Action<CategoryLightDTO> OnCategorySelectedNotify;
    event Action OnCustomerChangeNotify; 
    event Action OnCheckStationRegistration;
    event Action<Guid> OnStationRegistrationInvalid;
    event Action OnStartUpReady;
    event Action<string> OnNavigationManager;
    event Action<string> OnInvalidLicenseNotificationEvent;
    event Action OnLicenseExpiringNotificationEvent;
    event Action OnDeviceRegistrationError;
    event Action OnDeviceContinueSuccess;
    /// <summary>
    /// HubConnectionState is the SignalR client enum, so subscribers receive values such as
    /// Connected or Disconnected.
    /// </summary>
    event Action<HubConnectionState> OnDeviceConnectionStatusChange;
    event Action<Guid> OnDeviceRegistrationNotificationEvent;
    event Action<Guid> OnNewOrderNotificationEvent;
    event Action<Guid> OnChangeOrderStatusNotificationEvent;
    event Action<Guid> OnChangeOrderItemNotificationEvent;
    event Action<Guid> OnPrintOrderReceiptNotificationEvent;
    event Action<Guid> OnPrintOrderReceiptNoTotalsNotificationEvent;
    event Action<Guid> OnPrintSelectedLabelsReceiptNotificationEvent;
    event Action<Guid> OnPrintKitchenProductsNotificationEvent;
    /// <summary>
    /// The print failure event carries a message string, unlike the other print events, which carry
    /// an order Guid.
    /// </summary>
    event Action<string> OnPrintFailureNotificationEvent;
    event Action OnBusinessChangeNotificationEvent;
    void SearchProductNotify(string message);
    void OpenCloseCategoriesNotify();
    void CategorySelectedNotify(CategoryLightDTO category);
    void CustomerChangeNotify();
    void StationRegistrationInvalid(Guid deviceId);
    void CheckStationRegistration();
    void StartUpReady();
    void NavigationManager(string url);
    /// <summary>
    /// Some paired methods keep the On prefix, as this one does, yet they are methods to call, not
    /// events to subscribe to.
    /// </summary>
    Task OnInvalidLicenseNotification(string message);
    Task OnLicenseExpiringNotification();
    void DeviceRegistrationError();
    void DeviceContinueSuccess();
    Task DeviceConnectionStatusChange(HubConnectionState state);
    Task OnDeviceRegistrationNotification(Guid deviceId);
    Task NewOrderNotification(Guid orderId);
    Task ChangeOrderStatusNotification(Guid orderId);
    Task ChangeOrderItemNotification(Guid orderId);
    Task PrintOrderReceiptNotification(Guid orderId);
    Task PrintOrderReceiptNoTotalsNotification(Guid orderId);
    Task PrintSelectedLabelsReceiptNotification(Guid orderId);
    Task PrintKitchenProductsNotification(Guid orderId);
    void PrintFailureNotify(string message);
    Task OnBusinessChangeNotification();
}
