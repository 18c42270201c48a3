using System.Security.Claims;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Builder;
using Pos.Tests.ShareServicesTests;
using ShareServices.ClientServices;
using ShareServices.Helper;
using UglyToad.PdfPig;
using Xunit;

namespace Pos.Tests.PosApiTests;

/// <summary>The business server replacement on a loopback port of its own, with its seed data.</summary>
public sealed class PosApiServer : IAsyncLifetime
{
    public static readonly Guid Location = Guid.Parse("5eed0000-0000-4000-8000-000000000002");
    public static readonly Guid DiningRoom = Guid.Parse("5eed0000-0000-4000-8000-000000000003");
    public static readonly Guid Kitchen = Guid.Parse("5eed0000-0000-4000-8000-000000000005");
    private WebApplication app = null!;

    public string Url { get; private set; } = "";

    public HttpClient Client() => new() { BaseAddress = new Uri(Url + "/") };

    public async Task InitializeAsync()
    {
        app = PosApi.Server.Build(["--urls", "http://127.0.0.1:0", "--Printer:Port", "0", "--Printer:OutputFolder", Path.Combine(Path.GetTempPath(), "posapi-tests")]);
        await app.StartAsync();
        Url = app.Urls.First();
    }

    public async Task DisposeAsync() => await app.DisposeAsync();
}

public class PosApiTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    private static OrderDTO NewOrder(string product) => new()
    {
        OrderType = OrderType.DineIn, Status = OrderStatus.Pending, LocationId = PosApiServer.Location, IdentifierName = "Table 1",
        SubtotalAmt = 9.5m, TaxesAmt = 0.76m, TotalAmt = 10.26m,
        Items = [new OrderItemDTO { Qty = 1, SubtotalAmt = 9.5m, VirtualPrinterId = PosApiServer.Kitchen, Product = new ProductDTO { Name = product } }],
    };

    [Theory]
    [InlineData("admin", "admin123", true)]
    [InlineData("admin", "wrong-password", false)]
    [InlineData("nobody", "admin123", false)]
    public async Task Login_gives_a_token_naming_the_user_and_a_wrong_password_is_refused(string user, string password, bool accepted)
    {
        var http = server.Client();
        var storage = BrowserStorage.Service();
        var auth = new AuthenticationService(http, new AuthStateProvider(http, storage), storage);

        var response = await auth.Login(new LoginDTO { UserName = user, Password = password });

        Assert.Equal(accepted, response.Result);
        Assert.Equal(accepted, response.Token != null);
        if (!accepted) return;
        var claims = JwtParser.ParseClaimsFromJwt(response.Token).ToList();
        Assert.Equal(response.UserId, claims.Single(c => c.Type == ClaimTypes.NameIdentifier).Value);
        Assert.Equal("admin", (await new UserService(http, storage).Get(response.UserId)).UserName);
    }

    [Fact]
    public async Task Saved_documents_are_searched_with_filter_and_paging_read_back_and_deleted()
    {
        var http = server.Client();
        var tag = Guid.NewGuid().ToString("N");

        var categories = new CategoryService(http);
        var saved = new List<CategoryDTO>();
        foreach (var name in new[] { "A", "B", "C" })
            saved.Add((await categories.SaveAsync(new CategoryDTO { Name = $"{tag} {name}" }))!);
        var page = await categories.SearchAsync(new GenericModel<CategoryDTO> { Filter = tag, PagAmt = 2, PagIdx = 1 });
        Assert.Equal(3, page!.Total);
        Assert.Equal($"{tag} C", Assert.Single(page.Ldata).Name);
        Assert.Equal($"{tag} B", (await categories.GetAsync(saved[1].Id))!.Name);
        await categories.DeleteAsync(saved[1].Id);
        Assert.Null(await categories.GetAsync(saved[1].Id));

        var customers = new CustomerService(http, BrowserStorage.Service());
        var customer = new CustomerDTO { UserName = $"{tag}@demo.test" };
        customer.Person.LastName = tag;
        customer.Contact.PhoneNumber = tag[..10];
        var id = (await customers.SaveAsync(customer))!.Data.Id;
        Assert.Equal(id, (await customers.GetByPhoneNumberAsync(tag[..10]))!.Data.Id);
        Assert.Equal(id, Assert.Single((await customers.SearchAsync(new GenericModel<CustomerDTO> { Filter = tag }))!.Ldata).Id);

        // Tables belong to a location through their section: the location filter follows that reference.
        var tables = new SectionTableService(http);
        var table = await tables.SaveAsync(new SectionTableDTO { Name = $"Terrace {tag}", LocationSectionId = PosApiServer.DiningRoom });
        Assert.Single((await tables.SearchAsync(new GenericModel<SectionTableDTO> { Filter = tag, LocationId = PosApiServer.Location }))!.Ldata);
        Assert.Empty((await tables.SearchAsync(new GenericModel<SectionTableDTO> { Filter = tag, LocationId = Guid.NewGuid() }))!.Ldata);
        await tables.DeleteAsync(table!.Id);
        Assert.Null(await tables.GetAsync(table.Id));
    }

    [Fact]
    public async Task An_order_saved_through_OrderService_raises_the_hub_events_the_app_listens_to()
    {
        var hub = new SignalRNotificationsService(new NotificationService());
        var created = new TaskCompletionSource<Guid>();
        var changed = new TaskCompletionSource<Guid>();
        hub.OnNewOrderNotificationEvent += id => created.TrySetResult(id);
        hub.OnChangeOrderStatusNotificationEvent += id => changed.TrySetResult(id);
        await hub.OnConnectAsync(server.Url + "/signalRHub");
        var orders = new OrderService(server.Client(), BrowserStorage.Service());

        var order = await orders.SaveAsync(NewOrder("Classic Burger"));
        Assert.Equal(order.Id, await created.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        Assert.False(string.IsNullOrEmpty(order.OrderNumber));

        order.Status = OrderStatus.Preparing;
        await orders.SaveAsync(order);
        Assert.Equal(order.Id, await changed.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        await hub.HubConnection!.DisposeAsync();
    }

    [Fact]
    public async Task The_receipt_holds_the_order_lines_and_a_kitchen_ticket_claims_its_items_once()
    {
        var http = server.Client();
        var order = await new OrderService(http, BrowserStorage.Service()).SaveAsync(NewOrder("Veggie Wrap"));
        var pdfs = new PdfGenerationService(http);

        var receipt = await pdfs.PrintOrderReceiptAsync(order.Id, new PrinterTB { PaperWidth = 3.14m });
        using (var document = PdfDocument.Open(receipt))
        {
            var text = string.Join(" ", document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
            Assert.Contains($"#{order.OrderNumber}", text);
            Assert.Contains("1 x Veggie Wrap $9.50", text);
            Assert.Contains("TOTAL $10.26", text);
        }

        var kitchen = new PrinterTB { PaperWidth = 3.14m, VirtualPrinterId = PosApiServer.Kitchen };
        Assert.NotNull(await pdfs.PrintKitchenProducts(order.Id, kitchen));
        Assert.Equal(order.Items.Single().Id, Assert.Single(pdfs.LastKitchenClaimedItems));
        Assert.Null(await pdfs.PrintKitchenProducts(order.Id, kitchen));
        Assert.True(await new OrderService(http, BrowserStorage.Service()).ReleaseKitchenPrintAsync(pdfs.LastKitchenClaimedItems.ToList()));
        Assert.NotNull(await pdfs.PrintKitchenProducts(order.Id, kitchen));
    }

    [Fact]
    public async Task Device_registration_is_refused_by_the_licence_server()
    {
        var registrations = new DeviceRegistrationService(server.Client());

        Assert.False(await registrations.RegisterDeviceAsync(new DeviceRegistrationTB { DeviceId = Guid.NewGuid(), DeviceName = "Till", ModuleType = LicenseModuleType.POS }));
    }
}
