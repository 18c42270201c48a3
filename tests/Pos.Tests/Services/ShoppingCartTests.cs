using DBModel;
using DBModel.Enums;
using Microsoft.Extensions.DependencyInjection;
using Pos.Services;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.Services;

public class ShoppingCartTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    [Fact]
    public async Task The_cart_adds_changes_discounts_and_totals_survives_a_reload_and_is_held_recalled_and_cancelled()
    {
        using var db = new LocalDb();
        var carts = new ServiceCollection().AddPos(server.Url, db).BuildServiceProvider().GetRequiredService<IShoppingCartLocalService>();
        // currentId identifies a cart line. Adding tea again with the same id sets its quantity to
        // 4 instead of adding a line or summing to 6.
        var tea = new OrderItemDTO { currentId = Guid.NewGuid(), Qty = 2, Product = new ProductDTO { Name = "Tea", UnitPrice = 2.50m } };
        var cake = new OrderItemDTO { currentId = Guid.NewGuid(), Qty = 1, DiscountPercent = 10, Product = new ProductDTO { Name = "Cake", UnitPrice = 10m } };

        var cart = await carts.GetShoppingCartAsync(OrderType.DineIn);
        cart = await carts.AddOrderProduct(cart, tea);
        tea.Qty = 4;
        cart = await carts.AddOrderProduct(cart, tea);
        cart = await carts.AddOrderProduct(cart, cake);
        cart.Order.CouponDiscountPercent = 5;
        // Saved to the local db, which the second service provider reads back.
        await carts.UpdateShoppingCartAsync(cart);

        // Read back as after a restart: 20.00 sold, 1.00 off the cake and 5% (1.00) off the order, 8% tax of the business.
        var app = new ServiceCollection().AddPos(server.Url, db).BuildServiceProvider();
        var reloaded = app.GetRequiredService<IShoppingCartLocalService>();
        cart = await reloaded.GetShoppingCartAsync();
        Assert.Equal(["Tea x4", "Cake x1"], cart.Order.Items.Select(i => $"{i.Product.Name} x{i.Qty}"));
        // Tax is taken on the 20.00 subtotal, not on 18.00 after discounts: 8% of 20 = 1.60, and
        // the total is 20 − 2 + 1.60 = 19.60.
        Assert.Equal((20m, 2m, 1.60m, 19.60m), (cart.Order.SubtotalAmt, cart.Order.DiscountAmt, cart.Order.TaxesAmt, cart.Order.TotalAmt));

        // Holding sends the order to the server with status OnHold and its totals.
        cart = await reloaded.PutOnHoldOrderAsync(cart);
        var orders = app.GetRequiredService<IOrderService>();
        var held = await orders.GetAsync(cart.Order.Id);
        Assert.Equal((OrderStatus.OnHold, 19.60m), (held.Status, held.TotalAmt));

        cart = await reloaded.NewShoppingCartAsync(OrderType.DineIn);
        // A new cart may have no item list at all.
        Assert.Empty(cart.Order.Items ?? []);
        cart.Order = await orders.GetAsync(held.Id);
        // Putting the held order back in the cart and saving brings it back with both lines and
        // the same total.
        cart = await reloaded.UpdateShoppingCartAsync(cart);
        Assert.Equal((held.Id, 2, 19.60m), (cart.Order.Id, cart.Order.Items.Count, cart.Order.TotalAmt));

        // cancelOrder marks the server order Cancel. The cart returned is a fresh Draft with no
        // id.
        cart = await reloaded.CancelShoppingCartAsync(cancelOrder: true);
        Assert.Equal(OrderStatus.Cancel, (await orders.GetAsync(held.Id)).Status);
        Assert.Equal((Guid.Empty, OrderStatus.Draft), (cart.Order.Id, cart.Order.Status));
    }
}
