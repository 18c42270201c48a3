using AngleSharp.Dom;
using Bunit;
using DBModel;
using DBModel.Enums;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Pos.Services;
using ShareServices.ClientServices;
using Xunit;
using PosScreen = Pos.Components.Pages.PosScreen.Index;

namespace Pos.Tests.Selling;

/// <summary>The selling screen as the program joins it, signed in (a manager unless said) on a station of the seed
/// location, with the server replacement and its stand-in receipt printer.</summary>
public class SellingTests(PosApiServer server) : PosApp(server)
{
    /// <summary>
    /// Dialogs render here. Its dispatcher also runs every retried step.
    /// </summary>
    private IRenderedComponent<MudDialogProvider> dialogs = null!;

    private async Task<IRenderedComponent<T>> Open<T>(Guid? role = null) where T : IComponent
    {
        await SignIn(role ?? PosApiServer.Manager);
        await Get<IStationSettingsService>().SaveAsync(new StationSettingsTB { Name = "POS 1", LocationId = PosApiServer.Location, ModuleType = LicenseModuleType.POS });
        // The receipt printer writes its jobs into the server's spool folder.
        await Get<IPrinterSettingsService>().SaveAsync(server.Printer("Receipt"));
        Get<NavigationManager>().NavigateTo("sale");
        // The providers render before the page, so its popovers, dialogs and snackbars have a
        // host.
        Render<MudPopoverProvider>();
        dialogs = Render<MudDialogProvider>();
        Render<MudSnackbarProvider>();
        var page = Render<T>();
        // Ready once the product buttons are drawn and the cart holds an order.
        await WaitFor(() => Assert.True(page.FindAll("button.pos-btn").Count > 0 && Cart?.Order != null));
        return page;
    }

    /// <summary>
    /// With the default selector the trimmed text must match exactly; other selectors match on
    /// containment. The first match wins.
    /// </summary>
    private static IElement Element<T>(IRenderedComponent<T> cut, string text, string selector = "button") where T : IComponent =>
        cut.FindAll(selector).First(b => selector == "button" ? b.TextContent.Trim() == text : b.TextContent.Contains(text));

    private async Task Click<T>(IRenderedComponent<T> cut, params string[] texts) where T : IComponent
    {
        foreach (var text in texts)
            await WaitFor(() => Element(cut, text).Click());
    }

    private ShoppingCartTB Cart => Get<IShoppingCartLocalService>().myShoppingCart;

    /// <summary>
    /// Presses each character as a key, then Accept.
    /// </summary>
    private Task Keypad(string keys) => Click(dialogs, [.. keys.Select(k => k.ToString()), Text("Accept")]);

    private Task Tap<T>(IRenderedComponent<T> cut, string selector) where T : IComponent => WaitFor(() => cut.Find(selector).Click());

    // Adds a product by its section button or by scanning its UPC (submitted again until the typed code has reached the
    // page: a submit clears it), and waits for the cart's new totals.
    private async Task Add<T>(IRenderedComponent<T> page, string button, string? upc = null) where T : IComponent
    {
        // Snapshot before the add; the step passes only with one more line and a higher total.
        var (count, total) = (Cart?.Order?.Items?.Count ?? 0, Cart?.Order?.TotalAmt ?? 0);
        await WaitFor(() => { if (upc == null) Element(page, button).Click(); else page.Find("input").Change(upc); });
        await WaitFor(() =>
        {
            if (upc != null && (Cart?.Order?.Items?.Count ?? 0) == count) page.Find("form").Submit();
            Assert.True(Cart.Order.Items.Count == count + 1 && Cart.Order.TotalAmt > total);
        });
    }

    // Opens the tender screen once it shows the amount due.
    private async Task Pay<T>(IRenderedComponent<T> page, decimal due) where T : IComponent
    {
        await Tap(page, "button.sale-pay");
        // The due amount is compared in the input's two-decimal form, e.g. 5.94.
        await WaitFor(() => Assert.Equal(due.ToString("F2"), dialogs.Find("input").GetAttribute("value")));
    }

    // Retries the step on the renderer's dispatcher until it passes (the screen works on after each click).
    private async Task WaitFor(Action step)
    {
        // Any exception, assertion failures included, retries every 100 ms. After 100 tries it
        // escapes.
        for (var tries = 0; ; tries++)
            try { await dialogs.InvokeAsync(step); return; }
            catch (Exception) when (tries < 100) { await Task.Delay(100); }
    }

    [Fact]
    public async Task Products_are_added_by_button_scan_search_and_look_up_and_the_cart_shows_them_with_totals()
    {
        var page = await Open<PosScreen>();

        await Add(page, "COLA");
        await Add(page, "", "000000000441");
        await Click(page, "DRINKS");
        await WaitFor(() => Element(dialogs, "Coffee", "a").Click());
        await WaitFor(() => Assert.Equal(3, Cart.Order.Items.Count));
        await Tap(page, "button.btn-lookup");
        await WaitFor(() => Element(dialogs, "Brownie", "p").Click());

        await WaitFor(() => Assert.Equal(["Cola", "Lemonade", "Coffee", "Brownie"], Cart.Order.Items.Select(i => i.Product.Name)));
        await WaitFor(() => Assert.Equal(4, page.FindAll(".cart-line").Count));
        Assert.Contains(11.50m.ToString("C2"), page.Markup);
        // Prices add to 11.50. Tax is 8%: 0.92, giving 12.42.
        Assert.Equal((11.50m, 0.92m, 12.42m), (Cart.Order.SubtotalAmt, Cart.Order.TaxesAmt, Cart.Order.TotalAmt));
    }

    [Fact]
    public async Task Two_items_sold_for_cash_show_the_change_and_the_order_is_saved_with_its_totals_and_its_receipt_printed()
    {
        var page = await Open<PosScreen>();
        var station = await Get<IStationSettingsService>().GetFirstAsync();
        await Add(page, "COLA");
        await Add(page, "", "000000000441");
        var jobs = Directory.GetFiles(server.Jobs).Length;

        await Pay(page, 5.94m);
        // A 20.00 tender against 5.94 due gives 14.06 change.
        await Click(dialogs, 20m.ToString("C2"), "Cash");
        await WaitFor(() => Assert.Contains(14.06m.ToString("C2"), dialogs.Find(".pos-price").TextContent));
        await Click(dialogs, "Accept");

        await WaitFor(() => Assert.Empty(Cart.Order.Items));
        var order = await Get<IOrderService>().GetLastAsync(station.Id);
        Assert.Equal((2, 5.50m, 0.44m, 5.94m, 20m), (order.Items.Count, order.SubtotalAmt, order.TaxesAmt, order.TotalAmt, order.AmountPaid));
        Assert.Equal((PaymentMethodType.Cash, PosApiServer.Location), (order.LPayments.Single().PaymentMethodType, order.LocationId));
        // Only job files written after the earlier count are searched.
        await WaitFor(() => Assert.Contains(Directory.GetFiles(server.Jobs).Skip(jobs), f => File.ReadAllBytes(f).AsSpan().IndexOf([(byte)0x1D, (byte)0x76, (byte)0x30]) > 0));
    }

    [Fact]
    public async Task A_card_payment_declined_by_the_gateway_adds_no_payment()
    {
        var page = await Open<PosScreen>();
        await Add(page, "COLA");
        // Cola at 2.50 plus 8% tax is 2.70.
        await Pay(page, 2.70m);
        await Click(dialogs, "Credit Card", "Accept");
        await WaitFor(() => Assert.Contains("Payment Notification: Declined", dialogs.Markup));
        await Click(dialogs, "Accept", "Close");

        await WaitFor(() => Assert.Empty(dialogs.FindAll(".mud-dialog")));
        Assert.Equal((1, 2.70m), (Cart.Order.Items.Count, Cart.Order.AmountDue));
        // Payments may be null when none were added.
        Assert.Empty(Cart.Order.LPayments ?? []);
    }

    [Fact]
    public async Task Quantity_and_price_are_changed_on_the_numeric_keyboard()
    {
        var page = await Open<PosScreen>();
        await Add(page, "COLA");
        await Click(page, "QTY");
        await Keypad("3");
        await WaitFor(() => Assert.Equal(3, Cart.Order.Items.Single().Qty));
        await Tap(page, "button.sale-price");
        await Keypad("2");

        // Quantity 3 at a price of 2 is 6, or 6.48 with 8% tax.
        await WaitFor(() => Assert.Equal((2m, 6m, 6.48m), (Cart.Order.Items.Single().UnitPrice, Cart.Order.SubtotalAmt, Cart.Order.TotalAmt)));
    }

    [Fact]
    public async Task The_restaurant_screen_takes_a_quantity_and_a_tender_that_start_with_the_point()
    {
        var page = await Open<Pos.Components.Pages.PosScreenRestaurant.Index>();
        await Add(page, "COLA");
        await Click(page, "QTY");
        // A leading point gives a half quantity, so 1.35 is due.
        await Keypad(".5");
        await WaitFor(() => Assert.Equal(0.5m, Cart.Order.Items.Single().Qty));
        await Pay(page, 1.35m);
        await Click(dialogs, "Clear", ".", "5", "Cash");

        // Tendering .50 of 1.35 leaves 0.85 shown as due.
        await WaitFor(() => Assert.Equal("0.85", dialogs.Find("input").GetAttribute("value")));
    }

    [Fact]
    public async Task A_line_and_the_order_are_discounted()
    {
        var page = await Open<PosScreen>();
        await Add(page, "COLA");
        await Add(page, "", "000000000441");
        await Tap(page, ".cart-line");
        await Click(page, "DISCOUNT");
        await Keypad("10");
        // 10 on the keypad takes 0.25 off the 2.50 Cola line.
        await WaitFor(() => Assert.Equal(0.25m, Cart.Order.Items[0].DiscountAmt));
        await Click(page, "ORDER DISCOUNT");
        await Keypad("5");

        await WaitFor(() => Assert.Equal((0.53m, 5.41m), (Cart.Order.DiscountAmt, Cart.Order.TotalAmt)));
    }

    [Fact]
    public async Task A_note_is_written_on_the_order()
    {
        var page = await Open<PosScreen>();
        await Tap(page, "button.sale-note");
        await WaitFor(() => dialogs.Find("textarea").Change("No ice"));
        await Click(dialogs, Text("Submit"));

        await WaitFor(() => Assert.Contains("No ice", page.Find(".order-note").TextContent));
        Assert.Equal("No ice", Cart.Order.OrderNote);
    }

    [Fact]
    public async Task A_customer_is_created_an_empty_required_field_refused_and_chosen_for_the_order()
    {
        var page = await Open<PosScreen>();
        // "Ann" plus nine hex digits: twelve characters, unique per run.
        var name = $"Ann{Guid.NewGuid():N}"[..12];
        await Tap(page, "button.sale-customer");
        // Saving the empty form first must show the required-field message.
        await Click(dialogs, "Add New", Text("Save"));
        await WaitFor(() => Assert.Contains(Text("RequiredField"), dialogs.Markup));

        foreach (var (label, value) in new[] { ("FirstName", name), ("LastName", "Lee"), ("PhoneNumber", "5550199"), ("Email", "ann@demo.local") })
            await WaitFor(() => Input(dialogs, label).Change(value));
        await Click(dialogs, Text("Save"));
        await WaitFor(() => dialogs.FindAll("tr").First(r => r.TextContent.Contains(name)).Click());
        await Click(dialogs, Text("Select"));

        await WaitFor(() => Assert.Equal(name, Cart.Order.Customer?.Person.FirstName));
        Assert.Equal(Cart.Order.CustomerId, (await Get<ICustomerService>().GetAsync(Cart.Order.CustomerId!.Value))?.Id);
    }

    [Fact]
    public async Task A_table_order_is_held_recalled_and_paid_and_then_leaves_hold_and_frees_its_table()
    {
        var table = Guid.Parse("5eed0000-0000-4000-8000-000000000050"); // Table 1, taken as the dining board takes it
        var page = await Open<Pos.Components.Pages.PosScreenRestaurant.Index>();
        // The table is set on the cart before the first item is added.
        Cart.Order.SectionTableId = table;
        await Add(page, "COLA");
        await Tap(page, "button.sale-hold");
        await WaitFor(() => Assert.Empty(Cart.Order.Items));
        var held = await Get<IOrderService>().GetLastAsync((await Get<IStationSettingsService>().GetFirstAsync()).Id);
        Assert.Equal((OrderStatus.OnHold, 2.70m), (held.Status, held.TotalAmt));
        // A held order keeps its table busy.
        Assert.Equal(TableStatus.Busy, (await Get<ISectionTableService>().GetAsync(table)).TableStatus);

        await Tap(page, "button.sale-recall");
        await WaitFor(() => dialogs.FindAll("tr").First(r => r.TextContent.Contains(held.OrderNumber)).Click());
        await Click(dialogs, Text("Recall"));
        await WaitFor(() => Assert.Equal((held.Id, "Cola"), (Cart.Order.Id, Cart.Order.Items.Single().Product.Name)));
        await Pay(page, 2.70m);
        await Click(dialogs, 20m.ToString("C2"), "Cash", "Accept");

        await WaitFor(() => Assert.Empty(Cart.Order.Items));
        // Paying a recalled order takes it off hold, back to pending.
        Assert.Equal(OrderStatus.Pending, (await Get<IOrderService>().GetAsync(held.Id)).Status);
        var freed = await Get<ISectionTableService>().GetAsync(table);
        Assert.Equal((TableStatus.Available, null), (freed.TableStatus, freed.OrderId));
    }

    [Fact]
    public async Task The_price_check_shows_a_scanned_product_and_adds_it()
    {
        var page = await Open<PosScreen>();
        await Tap(page, "button.btn-pricecheck");
        await WaitFor(() => dialogs.Find("input").Change("000000000461"));
        await Click(dialogs, Text("Scan"));
        await WaitFor(() => Assert.Contains(4m.ToString("C2"), dialogs.Markup));
        await Click(dialogs, Text("Select"));

        await WaitFor(() => Assert.Equal("Brownie", Cart.Order.Items.Single().Product.Name));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task The_restaurant_screen_cancels_a_sent_order_only_with_the_permission(bool permitted)
    {
        var page = await Open<Pos.Components.Pages.PosScreenRestaurant.Index>(permitted ? PosApiServer.Manager : PosApiServer.Cashier);
        await Add(page, "COLA");
        await Click(page, "SEND TO KITCHEN");
        // Sending to the kitchen saves the order, which gives it an id.
        await WaitFor(() => Assert.NotEqual(Guid.Empty, Cart.Order.Id));
        var sent = Cart.Order.Id;

        await Click(page, "CANCEL ORDER");
        await Click(dialogs, Text(permitted ? "Accept" : "Cancel"));

        // A permitted cancel leaves the sale for the home page. Otherwise the order stays, with
        // its line, on the sale.
        await WaitFor(() => Assert.Equal(permitted ? "http://localhost/" : "http://localhost/sale", Location));
        Assert.Equal(permitted ? 0 : 1, Cart.Order.Items.Count);
        Assert.Equal(permitted ? OrderStatus.Canceled : OrderStatus.Pending, (await Get<IOrderService>().GetAsync(sent)).Status);
    }
}
