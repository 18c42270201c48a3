using DBModel;
using Microsoft.AspNetCore.SignalR.Client;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.ShareServicesTests;

public class NotificationTests
{
    [Fact]
    public async Task Each_notification_raises_its_event_with_its_payload()
    {
        var hub = new NotificationService();
        var heard = new List<string>();
        var id = Guid.NewGuid();
        var category = new CategoryLightDTO();
        hub.OnSearchProductNotify += s => heard.Add("search " + s);
        hub.OnOpenCloseCategoriesNotify += () => heard.Add("categories");
        hub.OnCategorySelectedNotify += c => heard.Add("category " + (c == category));
        hub.OnCustomerChangeNotify += () => heard.Add("customer");
        hub.OnCheckStationRegistration += () => heard.Add("check");
        hub.OnStationRegistrationInvalid += g => heard.Add("invalid " + (g == id));
        hub.OnStartUpReady += () => heard.Add("startup");
        hub.OnNavigationManager += s => heard.Add("navigate " + s);
        hub.OnInvalidLicenseNotificationEvent += s => heard.Add("licence " + s);
        hub.OnLicenseExpiringNotificationEvent += () => heard.Add("expiring");
        hub.OnDeviceRegistrationError += () => heard.Add("registration error");
        hub.OnDeviceContinueSuccess += () => heard.Add("continue");
        hub.OnDeviceConnectionStatusChange += s => heard.Add("state " + s);
        hub.OnDeviceRegistrationNotificationEvent += g => heard.Add("device " + (g == id));
        hub.OnNewOrderNotificationEvent += g => heard.Add("new " + (g == id));
        hub.OnChangeOrderStatusNotificationEvent += g => heard.Add("status " + (g == id));
        hub.OnChangeOrderItemNotificationEvent += g => heard.Add("item " + (g == id));
        hub.OnPrintOrderReceiptNotificationEvent += g => heard.Add("receipt " + (g == id));
        hub.OnPrintOrderReceiptNoTotalsNotificationEvent += g => heard.Add("no totals " + (g == id));
        hub.OnPrintSelectedLabelsReceiptNotificationEvent += g => heard.Add("labels " + (g == id));
        hub.OnPrintKitchenProductsNotificationEvent += g => heard.Add("kitchen " + (g == id));
        hub.OnPrintFailureNotificationEvent += s => heard.Add("print failed " + s);
        hub.OnBusinessChangeNotificationEvent += () => heard.Add("business");

        hub.SearchProductNotify("cola");
        hub.OpenCloseCategoriesNotify();
        hub.CategorySelectedNotify(category);
        hub.CustomerChangeNotify();
        hub.CheckStationRegistration();
        hub.StationRegistrationInvalid(id);
        hub.StartUpReady();
        hub.NavigationManager("./login");
        await hub.OnInvalidLicenseNotification("expired");
        await hub.OnLicenseExpiringNotification();
        hub.DeviceRegistrationError();
        hub.DeviceContinueSuccess();
        await hub.DeviceConnectionStatusChange(HubConnectionState.Connected);
        await hub.OnDeviceRegistrationNotification(id);
        await hub.NewOrderNotification(id);
        await hub.ChangeOrderStatusNotification(id);
        await hub.ChangeOrderItemNotification(id);
        await hub.PrintOrderReceiptNotification(id);
        await hub.PrintOrderReceiptNoTotalsNotification(id);
        await hub.PrintSelectedLabelsReceiptNotification(id);
        await hub.PrintKitchenProductsNotification(id);
        hub.PrintFailureNotify("jam");
        await hub.OnBusinessChangeNotification();

        Assert.Equal(new[]
        {
            "search cola", "categories", "category True", "customer", "check", "invalid True", "startup", "navigate ./login",
            "licence expired", "expiring", "registration error", "continue", "state Connected", "device True", "new True",
            "status True", "item True", "receipt True", "no totals True", "labels True", "kitchen True", "print failed jam", "business",
        }, heard);
    }

    [Fact]
    public async Task Unreachable_hub_reports_disconnected_and_leaves_start_and_hub_calls_harmless()
    {
        var hub = new NotificationService();
        var states = new List<HubConnectionState>();
        hub.OnDeviceConnectionStatusChange += states.Add;
        var signalR = new SignalRNotificationsService(hub);

        await Assert.ThrowsAnyAsync<Exception>(() => signalR.OnConnectAsync("http://127.0.0.1:1/signalRHub"));
        await signalR.StartAsync();
        await signalR.ChangeOrderStatusNotificationAsync(Guid.NewGuid());

        Assert.Equal(HubConnectionState.Disconnected, signalR.HubConnection!.State);
        Assert.Equal(new[] { HubConnectionState.Disconnected, HubConnectionState.Disconnected }, states);
    }
}
