// Stands in for the business server's SignalR hub (/signalRHub). A client's call X(id) is passed on to every client as
// the event X(id) (the calls the app makes: ChangeOrderStatusNotification, PrintKitchenProductsNotification); the server
// raises NewOrderNotification / ChangeOrderStatusNotification / ChangeOrderItemNotification itself when orders are saved.
// A hardware hub announces itself with DeviceRegistrationNotification(deviceId) and then answers the HardwareCommand(cmd)
// calls relayed to it.
using System.Collections.Concurrent;
using Microsoft.AspNetCore.SignalR;

namespace PosApi;

public class HubDevices : ConcurrentDictionary<string, string>;

public class PosHub(HubDevices devices) : Hub
{
    public Task DeviceRegistrationNotification(Guid deviceId)
    {
        devices[deviceId.ToString()] = Context.ConnectionId;
        return Clients.Others.SendAsync(nameof(DeviceRegistrationNotification), deviceId);
    }

    public Task ChangeOrderStatusNotification(Guid orderId) => Clients.All.SendAsync(nameof(ChangeOrderStatusNotification), orderId);
    public Task PrintKitchenProductsNotification(Guid orderId) => Clients.All.SendAsync(nameof(PrintKitchenProductsNotification), orderId);

    public override Task OnDisconnectedAsync(Exception? exception)
    {
        foreach (var d in devices.Where(d => d.Value == Context.ConnectionId)) devices.TryRemove(d.Key, out _);
        return base.OnDisconnectedAsync(exception);
    }
}
