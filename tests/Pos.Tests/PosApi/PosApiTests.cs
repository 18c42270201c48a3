using DBModel;
using DBModel.Enums;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.PosApiTests;

/// <summary>
/// Drives the client services directly against the server, with no UI.
/// </summary>
public class PosApiTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    /// <summary>
    /// Totals agree: subtotal 9.5 plus taxes 0.76 is 10.26.
    /// </summary>
    private static OrderDTO NewOrder(string product) => new()
    {
        OrderType = OrderType.DineIn, Status = OrderStatus.Pending, LocationId = PosApiServer.Location, IdentifierName = "Table 1",
        SubtotalAmt = 9.5m, TaxesAmt = 0.76m, TotalAmt = 10.26m,
        Items = [new OrderItemDTO { Qty = 1, SubtotalAmt = 9.5m, VirtualPrinterId = PosApiServer.Kitchen, Product = new ProductDTO { Name = product } }],
    };

    [Fact]
    public async Task An_order_saved_through_OrderService_raises_the_hub_events_the_app_listens_to()
    {
        // A hub connection of its own; each event completes a TaskCompletionSource the test can
        // await.
        var hub = new SignalRNotificationsService(new NotificationService());
        var created = new TaskCompletionSource<Guid>();
        var changed = new TaskCompletionSource<Guid>();
        // TrySetResult, because further events after the first must not throw.
        hub.OnNewOrderNotificationEvent += id => created.TrySetResult(id);
        hub.OnChangeOrderStatusNotificationEvent += id => changed.TrySetResult(id);
        await hub.OnConnectAsync(server.Url + "/signalRHub");
        var orders = new OrderService(server.Client(), BrowserStorage.Service());

        var order = await orders.SaveAsync(NewOrder("Classic Burger"));
        // Fails after ten seconds if the hub never reports the new order.
        Assert.Equal(order.Id, await created.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        Assert.False(string.IsNullOrEmpty(order.OrderNumber));

        order.Status = OrderStatus.Preparing;
        await orders.SaveAsync(order);
        Assert.Equal(order.Id, await changed.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        // Closes the test's own connection so it outlives nothing.
        await hub.HubConnection!.DisposeAsync();
    }

    [Fact]
    public async Task A_kitchen_ticket_claims_its_items_once_until_they_are_released()
    {
        var http = server.Client();
        var orders = new OrderService(http, BrowserStorage.Service());
        var order = await orders.SaveAsync(NewOrder("Veggie Wrap"));
        var pdfs = new PdfGenerationService(http);
        // The printer shares the item's virtual printer id, so the item goes to this ticket.
        var kitchen = new PrinterTB { PaperWidth = 3.14m, VirtualPrinterId = PosApiServer.Kitchen };

        Assert.NotNull(await pdfs.PrintKitchenProducts(order.Id, kitchen));
        Assert.Equal(order.Items.Single().Id, Assert.Single(pdfs.LastKitchenClaimedItems));
        // Printing again returns null: the only item is still claimed by the first ticket.
        Assert.Null(await pdfs.PrintKitchenProducts(order.Id, kitchen));
        // Releasing the claimed items lets the next print claim them again.
        Assert.True(await orders.ReleaseKitchenPrintAsync(pdfs.LastKitchenClaimedItems.ToList()));
        Assert.NotNull(await pdfs.PrintKitchenProducts(order.Id, kitchen));
    }

    [Fact]
    public async Task Labels_print_only_the_lines_marked_ready()
    {
        var http = server.Client();
        var order = NewOrder("Classic Burger");
        // The only line marked ready, and the only one the label may show.
        order.Items.Add(new OrderItemDTO { Qty = 1, Ready = true, Product = new ProductDTO { Name = "Lemonade" } });
        order = await new OrderService(http, BrowserStorage.Service()).SaveAsync(order);

        var pdf = await new PdfGenerationService(http).PrintSelectedLabelsReceipt(order.Id, new PrinterTB { PaperWidth = 3.14m, PaperHeight = 2 });
        using var labels = UglyToad.PdfPig.PdfDocument.Open(pdf);
        Assert.Contains("Lemonade", Assert.Single(labels.GetPages()).Text);
    }
}
