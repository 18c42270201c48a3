using Bunit;
using Bunit.Rendering;
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Pos.Components;
using Pos.Components.Components;
using Pos.Services;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.Orders;

/// <summary>The order screens as the program joins them: its own registrations and router, on the server replacement
/// (with its hub and stand-in printer), this station at the seed location.</summary>
public sealed class OrdersTests(PosApiServer server) : PosApp(server)
{
    private IRenderedComponent<Routes> app = null!;

    public override async Task InitializeAsync()
    {
        await Get<ISignalRNotificationsService>().OnConnectAsync(server.Url + "/signalRHub");
        await Get<IStationSettingsService>().SaveAsync(new StationSettingsTB { Name = "Kitchen", LocationId = PosApiServer.Location });
        await SignIn(PosApiServer.Manager);
        app = Render<Routes>();
    }

    private Task<OrderDTO> NewOrder(string name, OrderType type = OrderType.TakeOut, OrderStatus status = OrderStatus.Pending) =>
        Get<IOrderService>().SaveAsync(new OrderDTO
        {
            OrderType = type, Status = status, LocationId = PosApiServer.Location, DeliveryPerson = new PersonBase { FirstName = name },
            SubtotalAmt = 9.5m, TotalAmt = 9.5m, AmountPaid = 9.5m,
            Items = [new OrderItemDTO { Qty = 1, TotalAmt = 9.5m, VirtualPrinterId = PosApiServer.Kitchen, Product = new ProductDTO { Name = "Burger" } }],
        });

    private Task<OrderStatus> StatusOf(OrderDTO order) => Get<IOrderService>().GetAsync(order.Id).ContinueWith(t => t.Result.Status);

    private void Open(string route)
    {
        Get<NavigationManager>().NavigateTo(route);
        app.WaitForState(() => !app.Markup.Contains("PageNotFound"));
    }

    // Clicks the last (or first) such element showing the text, once it is there and its handler is current; a handler
    // still running after a moment (it waits on a dialog) goes on by itself.
    private async Task Click(string text, string within = "button", bool last = true)
    {
        for (var i = 0; ; i++, await Task.Delay(100))
            try
            {
                // Found and clicked in one step of the renderer, so no re-render falls between the two.
                var click = app.InvokeAsync(() =>
                {
                    var found = app.FindAll(within).Where(e => e.TextContent.Contains(text, StringComparison.OrdinalIgnoreCase));
                    return (last ? found.Last() : found.First()).ClickAsync(new());
                });
                await Task.WhenAny(click, Task.Delay(300));
                if (click.IsFaulted) await click;
                return;
            }
            catch (Exception e) when (i < 100 && e is InvalidOperationException or UnknownEventHandlerIdException) { }
    }

    private void WaitFor(string text) => app.WaitForAssertion(() => Assert.Contains(text, app.Markup), Wait);

    private static async Task WaitFor(Func<Task<bool>> condition)
    {
        for (var i = 0; i < 100 && !await condition(); i++) await Task.Delay(100);
        Assert.True(await condition());
    }

    private string CardsOf<T>() where T : IComponent => string.Concat(app.FindComponents<T>().Select(c => c.Markup));

    [Fact]
    public async Task Kds_board_lists_orders_per_status_and_an_order_advanced_elsewhere_moves_tab()
    {
        var order = await NewOrder("Kds " + Guid.NewGuid().ToString("N")[..6]);
        Open("/kds");
        app.WaitForAssertion(() => Assert.Contains(order.OrderNumber, CardsOf<Components.Pages.KDS.KdsOrderCards>()));

        await Get<IOrderProcessService>().ContinueOrderFlow(order.Id); // started on another station: the hub tells the board
        app.WaitForAssertion(() => Assert.DoesNotContain(order.OrderNumber, CardsOf<Components.Pages.KDS.KdsOrderCards>()), Wait);
        await Click("Cooking", ".mud-tab");
        app.WaitForAssertion(() => Assert.Contains(order.OrderNumber, CardsOf<Components.Pages.KDS.KdsOrderCards>()), Wait);
    }

    [Fact]
    public async Task Kds_order_detail_advances_reverts_and_prints_the_kitchen_ticket()
    {
        await Get<IPrinterSettingsService>().SaveAsync(server.Printer("Grill", PosApiServer.Kitchen));
        var order = await NewOrder("Ticket");
        Open($"/kds/order/{order.Id}");
        var jobs = Directory.GetFiles(server.Jobs).Length;
        await Click("Print to kitchen");
        await WaitFor(() => Task.FromResult(Directory.GetFiles(server.Jobs).Length > jobs));

        foreach (var (button, status) in new[] { ("Start preparation", OrderStatus.Preparing), ("Ready for pickup", OrderStatus.Ready) })
        {
            await Click(button);
            await Click("Accept", ".mud-dialog button");
            await WaitFor(async () => await StatusOf(order) == status);
        }
        app.WaitForAssertion(() => Assert.EndsWith("/kds", Location), Wait); // a ready order sends the page back to the board
        Open($"/kds/order/{order.Id}");
        await Click("Back to preparation");
        await Click("Accept", ".mud-dialog button");
        await WaitFor(async () => await StatusOf(order) == OrderStatus.Preparing);
    }

    [Fact]
    public async Task An_order_step_the_server_fails_to_save_leaves_the_order_as_it_was()
    {
        var order = new OrderDTO { Id = Guid.NewGuid(), Status = OrderStatus.Pending };
        var failing = new OrderService(new ServerStandIn(System.Net.HttpStatusCode.OK, "<html>").Client(), null!);
        var process = new OrderProcessService(Get<IPrintDocumentsService>(), failing, Get<ISignalRNotificationsService>(),
            Get<IEventNotificationSettingsService>(), Get<IUserAuthenticationService>(), Get<IUserService>(), Get<IStationSettingsService>());

        order = await process.ContinueOrderFlow(order);

        Assert.Equal(OrderStatus.Pending, order.Status);
        Assert.Null(order.StartPreparationTimeUtC);
        Assert.Null(order.PreparerUserId);
    }

    [Fact]
    public async Task Restaurant_board_counts_per_type_lists_take_outs_and_starts_a_take_out_order()
    {
        var order = await NewOrder("Walk " + Guid.NewGuid().ToString("N")[..6]);
        Open("/mainboard");
        WaitFor(order.DeliveryPerson.FirstName);
        Assert.Equal(["TAKE OUT", "DINING", "PICKUP", "DELIVERY"], app.FindAll(".mud-tab").Select(t => t.TextContent.Trim().TrimEnd("0123456789".ToCharArray())));
        await Click("Dining", ".mud-tab");
        WaitFor("Table 1");

        await Click("Take out", ".mud-tab");
        app.WaitForElement(".mud-card-header button").Click(); // new take-out: the customer's name, then the POS screen
        app.WaitForElement(".mud-dialog input").Change("Nina");
        await Click("Accept", ".mud-dialog button");
        app.WaitForAssertion(() => Assert.EndsWith("/posscreenrest", Location));
        var cart = await Get<IShoppingCartLocalService>().GetShoppingCartAsync();
        Assert.Equal((OrderType.TakeOut, "Nina"), (cart!.Order.OrderType, cart.Order.DeliveryPerson.FirstName));
    }

    [Fact]
    public async Task Orders_monitor_shows_preparing_and_ready_orders_and_follows_them()
    {
        var cooking = await NewOrder("Cook", status: OrderStatus.Preparing);
        var done = await NewOrder("Done", status: OrderStatus.Completed);
        Open("/ordersmonitor");
        WaitFor(cooking.OrderNumber);
        Assert.DoesNotMatch($@"\b{done.OrderNumber}\b", app.Markup);

        await Get<IOrderProcessService>().ContinueOrderFlow(cooking.Id);
        app.WaitForAssertion(() => Assert.Matches($@"{cooking.OrderNumber}[\s\S]*?>\s*Ready\s*<", app.Markup), Wait);
    }

    [Fact]
    public async Task History_filters_by_text_dates_and_type()
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        var delivery = await NewOrder(tag, OrderType.Delivery);
        var pickup = await NewOrder(tag, OrderType.PickUp);
        var search = new GenericModel<OrderDTOMini> { Filter = tag, PagAmt = 12 };
        var orders = Get<IOrderService>();

        Assert.Equal(2, (await orders.SearchMiniAsync(search))!.Total);
        Open("/futureorders");
        app.WaitForElement("input").Change(tag);
        await Click("Search");
        WaitFor(delivery.OrderNumber);
        WaitFor(pickup.OrderNumber);
        Assert.Single((await orders.SearchMiniAsync(new GenericModel<OrderDTOMini> { Filter = tag, OrderTypes = [OrderType.Delivery] }))!.Ldata);
        Assert.Empty((await orders.SearchMiniAsync(new GenericModel<OrderDTOMini> { Filter = tag, FromDate = DateTime.Today.AddDays(1) }))!.Ldata);
    }

    [Theory]
    [InlineData("Manager", "Void Order", OrderStatus.Voided)]
    [InlineData("Manager", "Refund Order", OrderStatus.Refunded)]
    [InlineData("Cashier", "Void Order", OrderStatus.Pending)]      // no permission: the supervisor keypad is cancelled
    [InlineData("Cashier", "Refund Order", OrderStatus.Pending)]
    public async Task Order_detail_dialog_voids_and_refunds_with_the_permission(string role, string action, OrderStatus expected)
    {
        await SignIn(role == "Manager" ? PosApiServer.Manager : PosApiServer.Cashier);
        var order = await NewOrder("Dialog " + Guid.NewGuid().ToString("N")[..6]);
        Open("/futureorders");
        app.WaitForElement("input").Change(order.DeliveryPerson.FirstName);
        await Click("Search");
        await Click(order.OrderNumber, "form .mud-link", last: false); // the history's own list, not the future orders beside it
        var dialog = app.WaitForComponent<OrderDetailDialog>(Wait);
        if (action.StartsWith("Refund"))
            dialog.WaitForElement("input[type=checkbox]").Change(true);
        await Click(action);
        if (expected == OrderStatus.Pending)
        {
            app.WaitForComponent<NumericKeyboardDialog>(Wait);
            await app.InvokeAsync(() => ((IMudDialogInstance)app.FindComponents<MudDialogContainer>().Last().Instance).Cancel());
        }
        else
            await Click("Confirm", ".mud-dialog button");
        await WaitFor(async () => await StatusOf(order) == expected);
    }

    [Fact]
    public async Task Order_detail_dialog_offers_no_void_or_refund_on_a_voided_order()
    {
        var order = await NewOrder("Voided " + Guid.NewGuid().ToString("N")[..6], status: OrderStatus.Voided);
        Open("/futureorders");
        app.WaitForElement("input").Change(order.DeliveryPerson.FirstName);
        await Click("Search");
        await Click(order.OrderNumber, "form .mud-link", last: false);

        app.WaitForAssertion(() => Assert.Contains("Print", app.FindAll(".mud-dialog button").Select(b => b.TextContent.Trim())), Wait);
        Assert.DoesNotContain(app.FindAll(".mud-dialog button"), b => b.TextContent.Contains("Void Order") || b.TextContent.Contains("Refund Order"));
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public async Task Search_opens_an_order_by_number_or_name_and_finds_nothing_for_an_unknown_number(bool byNumber, bool exists)
    {
        var order = await NewOrder("Search " + Guid.NewGuid().ToString("N")[..6]);
        Open("/posscreen/0");
        app.WaitForElements(".mud-appbar button")[1].Click(); // the layout's search
        app.WaitForElement(".mud-dialog input").Change(!exists ? "999999" : byNumber ? order.OrderNumber : order.DeliveryPerson.FirstName);
        await Click("Search", ".mud-dialog button");
        if (exists)
            app.WaitForAssertion(() => Assert.EndsWith($"/orderdetail/{order.Id}", Location), Wait);
        else
        {
            await Task.Delay(500);
            Assert.DoesNotContain("/orderdetail/", Location);
        }
    }
}
