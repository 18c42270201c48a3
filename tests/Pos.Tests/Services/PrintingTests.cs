using DBModel;
using DBModel.Enums;
using Microsoft.Extensions.DependencyInjection;
using Pos.Services;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.Services;

/// <summary>
/// Jobs land as files in the fixture's Jobs folder, one per printer connection.
/// </summary>
public class PrintingTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    // The printer writes a job once its connection closes; the transport sends 512 NULs, CAN and ESC @ ahead of the data.
    private async Task<byte[]> NextJob(int before)
    {
        // Polls up to 100 times at 50 ms, about five seconds, before giving up.
        for (var i = 0; i < 100; i++, await Task.Delay(50))
        {
            // Sorted by name, the job after the `before` already there is at index `before`. This
            // only holds while names sort in arrival order.
            var files = Directory.GetFiles(server.Jobs).Order().ToArray();
            if (files.Length <= before) continue;
            var job = await File.ReadAllBytesAsync(files[before]);
            // A file that is there but lacks the full prefix is read again on the next pass.
            // Length > 514 is what lets job[513..515] be taken.
            if (job.Length > 514 && job[512] == 0x18 && job[513..515] is [0x1B, 0x40])
                return job[515..];
        }
        throw new TimeoutException("no print job");
    }

    private static bool IsEscPosRaster(byte[] data) =>
        data is [0x1B, 0x40, ..] && data.AsSpan().IndexOf([(byte)0x1D, (byte)0x76, (byte)0x30]) > 0 && data[^4..] is [0x1D, 0x56, 0x42, 0x00];

    [Fact]
    public async Task Receipt_and_kitchen_ticket_reach_the_network_printer_as_escpos_and_the_drawer_is_kicked()
    {
        using var db = new LocalDb();
        var app = new ServiceCollection().AddPos(server.Url, db).BuildServiceProvider();
        var printers = app.GetRequiredService<IPrinterSettingsService>();
        var print = app.GetRequiredService<IPrintDocumentsService>();
        // The missing-printer error comes back even for an order id that was never saved.
        Assert.Equal("No receipt printer is configured for this station.", (await print.PrintOrderReceipt(Guid.NewGuid())).Error);

        await printers.SaveAsync(server.Printer("Receipt"));
        // The Grill printer takes the Kitchen virtual printer id, the same one the burger's line
        // carries. That is what gives the kitchen ticket somewhere to go.
        await printers.SaveAsync(server.Printer("Grill", PosApiServer.Kitchen));
        var order = await app.GetRequiredService<IOrderService>().SaveAsync(new OrderDTO
        {
            OrderType = OrderType.DineIn, Status = OrderStatus.Pending, SubtotalAmt = 9.5m, TotalAmt = 9.5m,
            Items = [new OrderItemDTO { Qty = 1, SubtotalAmt = 9.5m, VirtualPrinterId = PosApiServer.Kitchen, Product = new ProductDTO { Name = "Burger" } }],
        });

        // Counted first, because jobs from earlier tests in this class may already be in the
        // folder.
        var jobs = Directory.GetFiles(server.Jobs).Length;
        Assert.True(await print.PrintOrderReceipt(order.Id));
        // jobs++ passes the current count, then moves on, so each call waits for the next new
        // file.
        Assert.True(IsEscPosRaster(await NextJob(jobs++)));
        Assert.True(await print.PrintKitchenProducts(order));
        Assert.True(IsEscPosRaster(await NextJob(jobs++)));
        Assert.True(await app.GetRequiredService<ICashDrawerService>().OpenAsync());
        // The drawer job is these bytes alone, with no raster image or cut around them.
        Assert.Equal([27, 112, 0, 50, 250], await NextJob(jobs));
    }
}

/// <summary>
/// Same fixture, with the local user signed in as the server's admin.
/// </summary>
public class OrderProcessTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    private async Task<(IServiceProvider, IOrderService, IOrderProcessService)> SignedInAdmin(LocalDb db)
    {
        var app = new ServiceCollection().AddPos(server.Url, db).BuildServiceProvider();
        // Saving the local authentication row is what signs the terminal in as this user.
        await app.GetRequiredService<IUserAuthenticationService>().SaveAsync(new UserAuthenticationTB { UserId = PosApiServer.Admin });
        return (app, app.GetRequiredService<IOrderService>(), app.GetRequiredService<IOrderProcessService>());
    }

    [Theory]
    [InlineData(OrderType.DineIn, "Preparing,Ready,Closed")]
    [InlineData(OrderType.Delivery, "Preparing,Ready,Delivering,Closed")]
    [InlineData(OrderType.TakeOut, "Preparing,Ready,Completed")]
    public async Task An_order_advances_through_its_flow_and_goes_back_a_step(OrderType type, string flow)
    {
        using var db = new LocalDb();
        var (_, orders, process) = await SignedInAdmin(db);
        // An order with no items still moves through the whole flow.
        var order = await orders.SaveAsync(new OrderDTO { OrderType = type, Status = OrderStatus.Pending, Items = [] });

        // Each type has its own steps: DineIn and Delivery end Closed, TakeOut ends Completed, and
        // only Delivery passes through Delivering.
        var expected = flow.Split(',').Select(Enum.Parse<OrderStatus>).ToList();
        var steps = new List<OrderStatus>();
        foreach (var _ in expected)
        {
            order = await process.ContinueOrderFlow(order.Id);
            steps.Add((await orders.GetAsync(order.Id)).Status);
        }
        Assert.Equal(expected, steps);

        // The overload taking the order itself does the same as the one taking its id.
        var started = await process.ContinueOrderFlow(await orders.SaveAsync(new OrderDTO { OrderType = type, Status = OrderStatus.Pending, Items = [] }));
        // Starting preparation records the signed-in user as preparer, with their person loaded.
        Assert.Equal((PosApiServer.Admin, "Ada"), (started.PreparerUserId, started.PreparerPerson?.FirstName));
        var ready = await process.ContinueOrderFlow(started);
        var back = await process.BackOrderFlow(ready);
        // Stepping back from Ready clears the ready-for-pickup time.
        Assert.Equal((OrderStatus.Preparing, null), (back.Status, back.ReadyForPickupTimeUtC));
        back = await process.BackOrderFlow(back);
        // Stepping back from Preparing clears the start-of-preparation time.
        Assert.Equal((OrderStatus.Pending, null), (back.Status, back.StartPreparationTimeUtC));
        // Going back from Pending leaves it Pending rather than failing.
        Assert.Equal(OrderStatus.Pending, (await process.BackOrderFlow(back)).Status);
    }

    [Fact]
    public async Task A_new_order_prints_its_receipt_once_and_not_for_another_location()
    {
        using var db = new LocalDb();
        var (app, orders, process) = await SignedInAdmin(db);
        await app.GetRequiredService<IPrinterSettingsService>().SaveAsync(server.Printer("Receipt"));
        // The station's location decides which orders this terminal prints.
        await app.GetRequiredService<IStationSettingsService>().SaveAsync(new StationSettingsTB { Name = "Front", LocationId = PosApiServer.Location });
        OrderItemDTO[] items = [new OrderItemDTO { Qty = 1, Product = new ProductDTO { Name = "Soup" } }];
        var here = await orders.SaveAsync(new OrderDTO { OrderType = OrderType.DineIn, Status = OrderStatus.Pending, LocationId = PosApiServer.Location, Items = [.. items] });
        var elsewhere = await orders.SaveAsync(new OrderDTO { OrderType = OrderType.DineIn, Status = OrderStatus.Pending, LocationId = Guid.NewGuid(), Items = [.. items] });
        var jobs = Directory.GetFiles(server.Jobs).Length;

        // Another location's order is neither printed nor marked.
        await process.NewOrderProcess(elsewhere.Id);
        await process.NewOrderProcess(here.Id);
        // The second call for the same order prints nothing more, because ReceivedAndPrinter is
        // already set.
        await process.NewOrderProcess(here.Id);
        // Gives a second job the time to turn up before the count.
        await Task.Delay(500);

        Assert.Equal(jobs + 1, Directory.GetFiles(server.Jobs).Length);
        Assert.True((await orders.GetAsync(here.Id)).ReceivedAndPrinter);
        Assert.False((await orders.GetAsync(elsewhere.Id)).ReceivedAndPrinter);
    }
}
