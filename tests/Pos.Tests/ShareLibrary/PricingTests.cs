using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Xunit;

namespace Pos.Tests.ShareLibraryTests;

using ShareLibrary;

public class PricingTests
{
    private static ProductDTO Product(decimal price) => new() { Id = Guid.NewGuid(), UnitPrice = price, TaxExcept = true };

    private static OrderItemDTO Line(ProductDTO product, decimal qty) => new() { ProductId = product.Id, Product = product, Qty = qty, UnitPrice = product.UnitPrice };

    private static ProductPromotionDTO Promotion(decimal buy, decimal reward, params ProductDTO[] products) => new()
    {
        Id = Guid.NewGuid(),
        Trigger = PromotionTrigger.FirstOrder,
        BuyQty = buy,
        RewardQty = reward,
        Items = products.Select(p => new ProductPromotionItemDTO { ProductId = p.Id }).ToList(),
    };

    [Fact]
    public void Buy_one_get_one_free_in_the_cart_totals()
    {
        var pizza = Product(10m);
        var order = new OrderDTO { Items = [Line(pizza, 2)] };

        // As the cart does it: totals, promotions, totals again.
        Helper.UpdateOrder(order);
        PromotionEngine.ApplyPromotions(order, [Promotion(1, 1, pizza)]);
        Helper.UpdateOrder(order);

        Assert.Equal(2, order.Items.Count);
        Assert.Single(order.Items, x => x.IsFree && x.IsPromotion && x.Qty == 1);
        Assert.Equal(10m, order.TotalAmt);
    }

    [Theory]
    [InlineData(1, 1, 1, false, 0)] // not enough to buy
    [InlineData(4, 1, 1, false, 1)] // once only
    [InlineData(4, 1, 1, true, 2)]  // reinsertion: each complete set
    [InlineData(5, 2, 1, true, 1)]  // buy 2 get 1: one set of 3
    public void Free_units_by_quantity(decimal qty, decimal buy, decimal reward, bool reinsertion, decimal free)
    {
        var pizza = Product(10m);
        var promotion = Promotion(buy, reward, pizza);
        promotion.AllowReinsertion = reinsertion;
        var order = new OrderDTO { Items = [Line(pizza, qty)] };

        PromotionEngine.ApplyPromotions(order, [promotion]);

        Assert.Equal(free, order.Items.Where(x => x.IsFree).Sum(x => x.Qty));
        Assert.Equal(qty, order.Items.Sum(x => x.Qty));
    }

    [Fact]
    public void Two_promotions_on_one_product_do_not_count_the_same_units()
    {
        var pizza = Product(10m);
        var order = new OrderDTO { Items = [Line(pizza, 3)] };

        PromotionEngine.ApplyPromotions(order, [Promotion(1, 1, pizza), Promotion(1, 1, pizza)]);

        Assert.Equal(1, order.Items.Where(x => x.IsFree).Sum(x => x.Qty)); // the second needs two more pizzas
    }

    [Fact]
    public void Combo_reward_goes_to_the_cheapest_product_and_may_be_a_discount()
    {
        var pizza = Product(10m);
        var soda = Product(2m);
        var promotion = Promotion(1, 1, pizza, soda);
        promotion.RewardIsFree = false;
        promotion.RewardDiscountPercent = 50m;
        var order = new OrderDTO { Items = [Line(pizza, 1), Line(soda, 1)] };

        PromotionEngine.ApplyPromotions(order, [promotion]);

        Assert.False(order.Items[0].IsPromotion);
        Assert.True(order.Items[1].IsPromotion);
        Assert.False(order.Items[1].IsFree);
        Assert.Equal(50m, order.Items[1].DiscountPercent);
    }

    [Theory]
    [InlineData(-1, false, 0)] // ended yesterday
    [InlineData(0, true, 0)]   // disabled
    [InlineData(0, false, 50)] // order under the minimum amount
    public void Promotion_out_of_force_takes_its_reward_off_the_line(int endedDaysAgo, bool disabled, decimal minAmount)
    {
        var pizza = Product(10m);
        var promotion = Promotion(1, 1, pizza);
        promotion.Disabled = disabled;
        if (endedDaysAgo < 0) promotion.DateTimeInfo.EndDate = DateTime.Now.AddDays(endedDaysAgo);
        if (minAmount > 0) { promotion.Trigger = PromotionTrigger.MinOrderAmount; promotion.MinOrderAmount = minAmount; }
        var line = Line(pizza, 2);
        line.IsPromotion = line.IsFree = true;
        var order = new OrderDTO { SubtotalAmt = 20m, Items = [line] };

        PromotionEngine.ApplyPromotions(order, [promotion]);

        Assert.Single(order.Items);
        Assert.False(line.IsPromotion || line.IsFree);
    }

    private static TimeSpan Now(int hours) => TimeSpan.FromTicks((DateTime.Now.TimeOfDay + TimeSpan.FromHours(hours) + TimeSpan.FromDays(1)).Ticks % TimeSpan.TicksPerDay);

    public static TheoryData<DateTimePriceInfo, decimal> Rules => new()
    {
        { new() { DateTimePriceType = DateTimePriceType.DATE, StartDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(1), DiscountType = DiscountType.PERCENTAGE, DiscountPercent = 10 }, 3m },
        { new() { DateTimePriceType = DateTimePriceType.DATE, StartDate = DateTime.Now.AddDays(-1), DiscountType = DiscountType.AMOUNT, DiscountPercent = 0.5m }, 1.5m },
        { new() { DateTimePriceType = DateTimePriceType.DATE, EndDate = DateTime.Now.AddDays(-1), DiscountPercent = 10 }, 0m },
        { new() { DateTimePriceType = DateTimePriceType.EVERYDAY, Day = DateTime.Now.DayOfWeek, OpeningTime = Now(-1), ClosingTime = Now(1), DiscountPercent = 20 }, 6m },
        { new() { DateTimePriceType = DateTimePriceType.EVERYDAY, Day = DateTime.Now.AddDays(1).DayOfWeek, DiscountPercent = 20 }, 0m },
        { new() { DateTimePriceType = DateTimePriceType.EVERYDAY, Day = DateTime.Now.DayOfWeek, OpeningTime = Now(1), ClosingTime = Now(2), DiscountPercent = 20 }, 0m },
        // Quantity: the discount goes to each complete set of Qty units.
        { new() { DateTimePriceType = DateTimePriceType.EVERYDAY, Day = DateTime.Now.DayOfWeek, Qty = 2, DiscountType = DiscountType.AMOUNT, DiscountPercent = 1 }, 1m },
        { new() { DateTimePriceType = DateTimePriceType.EVERYDAY, Day = DateTime.Now.DayOfWeek, Qty = 2, DiscountType = DiscountType.PERCENTAGE, DiscountPercent = 10 }, 2m },
        { new() { DateTimePriceType = DateTimePriceType.EVERYDAY, Day = DateTime.Now.DayOfWeek, Qty = 5, DiscountType = DiscountType.PERCENTAGE, DiscountPercent = 10 }, 0m },
    };

    [Theory]
    [MemberData(nameof(Rules))]
    public void Date_time_and_quantity_prices_discount_three_units_of_ten(DateTimePriceInfo rule, decimal discount)
    {
        var pizza = Product(10m);
        pizza.DateTimePriceInfo = [rule];
        var order = new OrderDTO { Items = [Line(pizza, 3)] };

        Helper.UpdateOrder(order);

        Assert.Equal(discount, order.DiscountAmt);
        Assert.Equal(30m - discount, order.TotalAmt);
    }

    [Fact]
    public void Quantity_price_replaces_the_everyday_percent_on_the_units_it_covers()
    {
        var pizza = Product(10m);
        pizza.DateTimePriceInfo =
        [
            new() { DateTimePriceType = DateTimePriceType.EVERYDAY, Day = DateTime.Now.DayOfWeek, DiscountType = DiscountType.PERCENTAGE, DiscountPercent = 10 },
            new() { DateTimePriceType = DateTimePriceType.EVERYDAY, Day = DateTime.Now.DayOfWeek, Qty = 2, DiscountType = DiscountType.AMOUNT, DiscountPercent = 1 },
        ];
        var order = new OrderDTO { Items = [Line(pizza, 3)] };

        Helper.UpdateOrder(order);

        Assert.Equal(1m, order.DiscountAmt);
    }
}
