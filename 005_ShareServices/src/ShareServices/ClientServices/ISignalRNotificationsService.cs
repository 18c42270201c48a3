/*
 * Declares a SignalR client contract that exposes its HubConnection and three events, each passing
 * an order Guid to subscribers. It has a connect call that takes a hub URL and a separate start
 * call. It also has methods for device registration, order, license and print notifications, each
 * taking a Guid or a message string.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace ShareServices.ClientServices;

public interface ISignalRNotificationsService
{
	public HubConnection HubConnection { get; }

	/// <summary>
	/// Handlers receive only an order Guid, so any other order details have to be loaded
	/// separately.
	/// </summary>
	public event Action<Guid> OnNewOrderNotificationEvent;
	public event Action<Guid> OnChangeOrderStatusNotificationEvent;
	public event Action<Guid> OnChangeOrderItemNotificationEvent;
	Task OnConnectAsync(string hubUrl);
	Task StartAsync();
	Task DeviceRegistrationNotification(Guid deviceId);
	Task NewOrderNotificationAsync(Guid orderId);
	Task ChangeOrderStatusNotificationAsync(Guid orderId);
	Task ChangeOrderItemNotificationAsync(Guid orderId);
	Task InvalidLicenseNotificationEventAsync(string message);
	Task PrintOrderReceiptAsync(Guid orderId);
	Task PrintOrderReceiptNoTotalsAsync(Guid orderId);
	Task PrintSelectedLabelsReceiptAsync(Guid orderId);
	Task PrintKitchenProductsAsync(Guid orderId);

}
