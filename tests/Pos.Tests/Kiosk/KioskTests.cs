using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Bunit;
using DBModel;
using DBModel.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Pos.Components.Layout;
using Pos.Components.Pages.KIOSK;
using Pos.Services;
using Radzen.Blazor;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.Kiosk;

// The kiosk's self-service steps as the program joins them, each inside the kiosk layout, on the server replacement with
// its stand-in network printer.
public sealed class KioskTests(PosApiServer server) : PosApp(server)
{
    private static readonly Type KioskLayout = typeof(Pos.Components.Layout.KIOSK.MainLayout);
    private IShoppingCartLocalService Cart => Get<IShoppingCartLocalService>();

    private static void Click(IRenderedComponent<BlankLayout> cut, string text, string selector = "button") =>
        cut.WaitForAssertion(() => cut.FindAll(selector).First(b => b.TextContent.Trim().Contains(text)).Click(), Wait);

    // The server's outbox of event notifications (what went out by e-mail or SMS).
    private async Task<List<JsonNode>> Sent() =>
        (await server.Client().GetFromJsonAsync<JsonObject>("api/EventNotification/GetAllAsync"))!["Data"]!.AsArray().ToList()!;

    private async Task<ShoppingCartTB> CartWith(params string[] products)
    {
        var cart = await Cart.GetShoppingCartAsync();
        foreach (var name in products)
        {
            var found = await Get<IProductService>().SearchAllFrontAsync(new() { Filter = name });
            // The first search hit is taken, and it is fetched in full so that it carries its
            // options.
            var product = await Get<IProductService>().GetFrontAsync(found.Ldata[0].Id);
            // A new currentId for each line keeps two lines of the same product apart.
            cart = await Cart.AddOrderProduct(cart, new OrderItemDTO { currentId = Guid.NewGuid(), ProductId = product.Id, Product = product, Qty = 1 });
        }
        return cart;
    }

    [Fact]
    public async Task A_product_is_chosen_with_its_options_and_a_required_one_is_asked_for()
    {
        var cut = await Page<Step1>("kiosk", KioskLayout);
        cut.WaitForAssertion(() => cut.FindAll(".kiosk-product").First(p => p.TextContent.Contains("Classic Burger")).Click(), Wait);
        cut.WaitForAssertion(() => Assert.Contains("Item #1: Classic Burger", cut.Markup), Wait);

        Click(cut, Text("AddToOrder"));
        cut.WaitForAssertion(() => Assert.Contains(Text("SelectRequiredOptions"), cut.Markup), Wait);
        // While a required option is missing, nothing goes into the cart.
        Assert.Empty(Cart.myShoppingCart.Order.Items);

        // Every option group is expanded so that its choices are rendered.
        foreach (var group in cut.FindAll(".mud-expand-panel-header").ToList()) group.Click();
        cut.WaitForAssertion(() => cut.FindAll(".mud-radio").First(r => r.TextContent.Contains("Medium")).QuerySelector("input")!.Click(), Wait);
        cut.FindAll(".mud-checkbox").First(c => c.TextContent.Contains("Cheese")).QuerySelector("input")!.Change(true);
        Click(cut, Text("AddToOrder"));

        cut.WaitForAssertion(() => cut.FindAll(".kiosk-product").First(p => p.TextContent.Contains("Burger Meal")).Click(), Wait);
        cut.WaitForAssertion(() => cut.FindAll(".mud-radio").First(r => r.TextContent.Contains("Lemonade")).QuerySelector("input")!.Click(), Wait);
        Click(cut, Text("AddToOrder"));

        // 9.50 with cheese (1.00) and medium; the meal 11.50 with the lemonade (0.50) in its slot.
        cut.WaitForAssertion(() => Assert.Equal(2, Cart.myShoppingCart.Order.Items.Count), Wait);
        var items = (await Cart.GetShoppingCartAsync()).Order.Items;
        Assert.Equal([("Classic Burger", 10.50m), ("Burger Meal", 12.00m)], items.Select(i => (i.Product!.Name, i.SubtotalAmt)));
        Assert.Equal(["Medium", "Cheese"], items[0].Product!.ModifiersGroups.SelectMany(g => g.ModifiersGroup.CustomModifiers).Where(m => m.Selected).Select(m => m.Modifier.Name));
        Assert.Equal("Lemonade", items[1].Product!.SelectedSubProducts.Single().SelectedSubProduct!.SubProduct.Name);
    }

    [Theory]
    [InlineData(KioskIdentificationType.CustomerName, "button.keyboard-key", "tom")]
    [InlineData(KioskIdentificationType.IdentificationNumber, "button.numpad-key", "12")]
    public async Task The_cart_is_reviewed_and_the_order_is_named_and_an_empty_name_refused(KioskIdentificationType type, string keys, string name)
    {
        // The station's identification type decides which keyboard Step2 shows.
        await Get<IStationSettingsService>().SaveAsync(new StationSettingsTB { Name = "Kiosk 1", KioskIdentificationType = type });
        await CartWith("Cola");
        var cut = await Page<Step2>("kiosk/step2", KioskLayout);

        // The second button raises the quantity to 2, giving the 5.00 line below and the Qty of 2
        // checked at the end.
        cut.WaitForAssertion(() => cut.Find(".kiosk-cart-item button:nth-of-type(2)").Click(), Wait);
        cut.WaitForAssertion(() => Assert.Contains("5.00", cut.Find(".kiosk-cart-item").TextContent), Wait);
        Click(cut, Text("Continue"));
        // Accept with no name typed is refused, and the page stays on step2.
        Click(cut, Text("Accept"));
        Assert.EndsWith("/kiosk/step2", Location);

        foreach (var key in name) cut.FindAll(keys).First(k => k.TextContent.Trim() == key.ToString()).Click();
        Click(cut, Text("Accept"));
        cut.WaitForAssertion(() => Assert.EndsWith("/kiosk/step4", Location), Wait);
        Assert.Equal((name, 2m), (Cart.myShoppingCart.Order.IdentifierName, Cart.myShoppingCart.Order.Items[0].Qty));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task The_phone_number_is_confirmed_with_the_code_sent_to_it_and_a_wrong_code_refused(bool rightCode)
    {
        await CartWith("Brownie");
        var step4 = await Page<Step4>("kiosk/step4", KioskLayout);
        Click(step4, Text("ContAsGuest"));
        Assert.EndsWith("/kiosk/phonenumber", Location);

        var cut = await Page<PhoneNumber>("kiosk/phonenumber", KioskLayout);
        foreach (var digit in "5551239876") cut.FindAll("button.numpad-key").First(k => k.TextContent.Trim() == digit.ToString()).Click();
        Click(cut, Text("Accept"));
        Click(cut, Text("Confirm"));
        cut.WaitForAssertion(() => cut.FindComponent<RadzenSecurityCode>(), Wait);

        var sent = (await Sent()).Last(n => (int)n["EventNotificationType"]! == (int)EventNotificationType.CONFIRMATION);
        Assert.Equal("5551239876", (string?)sent["PhoneNumber"]);
        var otp = (string)sent["OtpCode"]!;
        // The wrong code is any four digits that differ from the one sent.
        var code = rightCode ? otp : otp == "0000" ? "1111" : "0000";
        // The code is set through the component's ValueChanged, on the renderer's dispatcher.
        await cut.InvokeAsync(() => cut.FindComponent<RadzenSecurityCode>().Instance.ValueChanged.InvokeAsync(code));
        Click(cut, Text("Accept"));

        if (rightCode)
            cut.WaitForAssertion(() => Assert.EndsWith("/kiosk/paymentmethod", Location), Wait);
        else
        {
            cut.WaitForAssertion(() => Assert.Contains(Text("InvalidVerificationCode"), cut.Markup), Wait);
            Assert.EndsWith("/kiosk/phonenumber", Location);
        }
        // The guest name and the phone number are kept on the order whether or not the code
        // matched.
        Assert.Equal(("Guest", "5551239876"), (Cart.myShoppingCart.Order.DeliveryPerson.FirstName, Cart.myShoppingCart.Order.DeliveryContact.PhoneNumber));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Paying_at_the_counter_puts_the_order_on_the_server_and_the_final_ticket_shows_and_prints_its_number(bool printer)
    {
        if (printer)
            await Get<IPrinterSettingsService>().SaveAsync(server.Printer("Receipt"));
        await Get<IStationSettingsService>().SaveAsync(new StationSettingsTB { Name = "Kiosk 1", LocationId = PosApiServer.Location });
        await CartWith("Lemonade");
        // The job count is taken first, so that a new file proves a receipt was printed.
        var jobs = Directory.GetFiles(server.Jobs).Length;

        var cut = await Page<PaymentMethod>("kiosk/paymentmethod", KioskLayout);
        Click(cut, Text("AtCounter"), "button.payment-card");
        cut.WaitForAssertion(() => Assert.Contains("/kiosk/final", Location), Wait);

        var order = await Get<IOrderService>().GetAsync(Cart.myShoppingCart.Order.Id);
        Assert.Equal((OrderStatus.OnHold, PosApiServer.Location, 3.24m), (order.Status, order.LocationId, order.TotalAmt));
        Assert.Contains(await Sent(), n => (int)n["EventNotificationType"]! == (int)EventNotificationType.NewOrderAtCounter && (string?)n["OrderId"] == order.Id.ToString());
        // Without a printer, the final route carries ?printed=false.
        Assert.Equal(printer, !Location.EndsWith("?printed=false"));
        if (printer)
            Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(server.Jobs).Length > jobs, Wait));

        // The final page is rendered at the current Location, with its query string intact.
        var final = await Page<StepFinal>(Location, KioskLayout);
        Assert.Contains(ShareLibrary.Helper.RemoveLeftZeros(order.OrderNumber), final.Find(".order-number-card").TextContent);
        Assert.Contains(Text(printer ? "AReceiptHasBeenSent" : "WriteDownOrderNumber"), final.Markup);
        Click(final, Text("FinishReturn"));
        Assert.EndsWith("/kiosk", Location);
        Assert.Empty((await Cart.GetShoppingCartAsync()).Order.Items);
    }

    [Fact]
    public async Task Paying_by_card_here_is_declined_by_the_gateway_and_no_order_is_made()
    {
        await CartWith("Coffee");
        var cut = await Page<PaymentMethod>("kiosk/paymentmethod", KioskLayout);
        Click(cut, Text("RightHere"), "button.payment-card");
        Click(cut, Text("PayNow"));

        cut.WaitForAssertion(() => Assert.Contains(Text("PaymentDeclined") + " Declined", cut.Markup), Wait); // the gateway's answer
        Assert.EndsWith("/kiosk/paymentmethod", Location);
        // The Id stays empty, which shows the order was never saved on the server.
        Assert.Equal((0, Guid.Empty), (Cart.myShoppingCart.Order.LPayments?.Count ?? 0, Cart.myShoppingCart.Order.Id));
        Click(cut, Text("Back"));
        cut.WaitForAssertion(() => Assert.Contains(Text("AskPaymentMethodMsg"), cut.Markup), Wait);
    }

    [Fact]
    public async Task A_kiosk_order_left_idle_shows_the_countdown_and_then_starts_over_with_an_empty_cart()
    {
        // For a single service, the last registration wins, so this replaces the app's idle
        // service. The timeline is 1 s idle, then a 2 s warning.
        Services.AddScoped<IIdleService>(_ => new IdleService(idleSeconds: 1, warningSeconds: 2));
        await CartWith("Cola");
        var cut = await Page<Step2>("kiosk/step2", KioskLayout);

        cut.WaitForAssertion(() => Assert.Contains("This session will end in", cut.Markup), Wait);
        cut.WaitForAssertion(() => Assert.EndsWith("/kiosk", Location), Wait);
        Assert.Empty((await Cart.GetShoppingCartAsync()).Order.Items);
    }
}
