using Microsoft.AspNetCore.SignalR.Client;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.ShareServicesTests;

public class NotificationTests
{
    [Fact]
    public async Task Unreachable_hub_reports_disconnected_and_leaves_start_and_hub_calls_harmless()
    {
        var hub = new NotificationService();
        var states = new List<HubConnectionState>();
        hub.OnDeviceConnectionStatusChange += states.Add;
        var signalR = new SignalRNotificationsService(hub);

        // Nothing listens on port 1 of the loopback address, so connecting fails. StartAsync and
        // the hub call after it must not throw.
        await Assert.ThrowsAnyAsync<Exception>(() => signalR.OnConnectAsync("http://127.0.0.1:1/signalRHub"));
        await signalR.StartAsync();
        await signalR.ChangeOrderStatusNotificationAsync(Guid.NewGuid());

        Assert.Equal(HubConnectionState.Disconnected, signalR.HubConnection!.State);
        // The status event fires twice, and both times it reports Disconnected.
        Assert.Equal(new[] { HubConnectionState.Disconnected, HubConnectionState.Disconnected }, states);
    }
}
