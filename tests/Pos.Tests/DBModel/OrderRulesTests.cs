using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Xunit;

namespace Pos.Tests.DBModel;

public class OrderRulesTests
{
    [Fact]
    public void Preparation_time_adds_the_products_times()
    {
        var order = new OrderTB
        {
            Items =
            [
                new OrderItemTB { Product = new ProductTB { DateTimeInfo = new DateTimeInfo { PreparationTime = 10 } } },
                new OrderItemTB { Product = new ProductTB { DateTimeInfo = new DateTimeInfo { PreparationTime = 5 } } },
                new OrderItemTB(),
            ]
        };

        // 10 + 5 = 15; the line with no product adds nothing. An order with no lines is expected
        // to give 20, not 0.
        Assert.Equal(15, order.PreparationTime);
        Assert.Equal(20, new OrderTB().PreparationTime);
    }

    [Theory]
    [InlineData(75, "1h 15m")]
    [InlineData(12, "12m")]
    [InlineData(-5, "0m")]
    public void Elapsed_text_counts_from_reception(int minutesAgo, string text)
    {
        // The extra ten seconds put reception clearly past the whole minute, so 75 minutes reads
        // "1h 15m" however the boundary is rounded. A reception time in the future reads "0m",
        // never a negative time.
        var order = new OrderDTOMini { ReceivedDateTimeUtC = DateTime.UtcNow.AddMinutes(-minutesAgo).AddSeconds(-10) };

        Assert.Equal(text, order.GetElapsedText());
    }

    [Fact]
    public void Credit_available_on_account_is_credit_less_due()
    {
        // Available credit is 100 − 30 = 70.
        Assert.Equal(70m, new CustomerDTO { CreditAmount = 100m, AmountDue = 30m }.AmountAvailable);
    }

    [Fact]
    public void Combo_price_adds_its_sub_products()
    {
        var product = new ProductDTO
        {
            UnitPrice = 5m,
            SubProducts = [new SubProductDTO { UnitPrice = 2m, Qty = 2 }, new SubProductDTO { UnitPrice = 1.5m }]
        };

        // 5 + 2·2 + 1.5 = 10.5; the second sub-product sets no Qty and is counted once.
        Assert.Equal(10.5m, product.CalculatePrice);
    }

    /// <summary>
    /// The minimum is inclusive: 50 applies and 49.99 does not. A first-order promotion ignores the
    /// amount but still needs to be enabled and inside its dates.
    /// </summary>
    [Theory]
    [InlineData(PromotionTrigger.MinOrderAmount, 50, false, 0, true)]
    [InlineData(PromotionTrigger.MinOrderAmount, 49.99, false, 0, false)]
    [InlineData(PromotionTrigger.FirstOrder, 0, false, 0, true)]
    [InlineData(PromotionTrigger.FirstOrder, 0, true, 0, false)]   // disabled
    [InlineData(PromotionTrigger.FirstOrder, 0, false, 1, false)]  // starts tomorrow
    [InlineData(PromotionTrigger.FirstOrder, 0, false, -1, false)] // ended yesterday
    public void Promotion_applies_when_active_in_dates_and_amount_reached(PromotionTrigger trigger, decimal orderAmount, bool disabled, int dateShiftDays, bool valid)
    {
        var promotion = new ProductPromotionDTO { Trigger = trigger, MinOrderAmount = 50m, Disabled = disabled };
        // A start date tomorrow means the promotion has not begun; an end date yesterday, on the
        // next line, means it is over.
        if (dateShiftDays > 0) promotion.DateTimeInfo.StartDate = DateTime.Now.AddDays(dateShiftDays);
        if (dateShiftDays < 0) promotion.DateTimeInfo.EndDate = DateTime.Now.AddDays(dateShiftDays);

        Assert.Equal(valid, promotion.IsValid(orderAmount));
    }

    /// <summary>
    /// Monthly with 2 extra stations is 100 + 2·15 = 130. A negative count adds nothing (100), and
    /// a time type with no price entry gives 0.
    /// </summary>
    [Theory]
    [InlineData(LicenseTimeType.Monthly, 2, 130)]
    [InlineData(LicenseTimeType.Monthly, -3, 100)]
    [InlineData(LicenseTimeType.Year, 1, 0)]       // no price for that time
    public void License_price_adds_the_extra_stations(LicenseTimeType timeType, int extraStations, decimal total)
    {
        var plan = new LicenseModuleTB
        {
            LPriceBaseTime = [new LicensePriceBaseTime { TimeType = LicenseTimeType.Monthly, Price = 100m, ExtraStationPrice = 15m }]
        };

        Assert.Equal(total, LicensePricing.Compute(plan, timeType, extraStations));
    }
}
