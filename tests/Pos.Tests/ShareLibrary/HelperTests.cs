using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Xunit;

namespace Pos.Tests.ShareLibraryTests;

using ShareLibrary;

public class HelperTests
{
    private static ProductDTO Product(decimal price, bool taxExcept = false) => new() { Id = Guid.NewGuid(), UnitPrice = price, TaxExcept = taxExcept };

    [Fact]
    public void Order_totals_add_module_prices_modifiers_tax_coupon_and_payments()
    {
        // The order runs in the Kiosk module, so the burger's unit price is 12, not 10.
        var burger = Product(10m);
        burger.ModulePrices = [new ModulePriceInfo { ModuleType = LicenseModuleType.Kiosk, UnitPrice = 12m }];
        burger.ModifiersGroups =
        [
            new ProductModifiersGroupDTO
            {
                ModifiersGroup = new ModifiersGroupDTO
                {
                    CustomModifiers = [new ModifierCustomDTO { Price = 1m, Qty = 1, Selected = true }, new ModifierCustomDTO { Price = 5m, Qty = 1 }]
                }
            }
        ];
        var order = new OrderDTO
        {
            ModuleType = LicenseModuleType.Kiosk,
            TaxestToApplied = 10m,
            CouponDiscountPercent = 10m,
            Items =
            [
                new OrderItemDTO { ProductId = burger.Id, Product = burger, Qty = 2 },                    // (12 + 1) x 2, taxed
                new OrderItemDTO { ProductId = Guid.NewGuid(), Product = Product(5m, taxExcept: true) },   // 5, no tax
                new OrderItemDTO { ProductId = Guid.NewGuid(), Product = Product(100m), Status = OrderItemStatus.FoodReturned },
            ],
            LPayments = [new OrderPaymentModel { PaymentMethodType = PaymentMethodType.Cash, Amount = 10m }],
        };

        Helper.UpdateOrder(order);

        // 31 = (12 + 1 selected modifier) × 2 + 5. The unselected 5 modifier and the returned 100
        // line are left out.
        Assert.Equal(31m, order.SubtotalAmt);
        // Tax is 10% of the taxed 26 only: 2.6.
        Assert.Equal(2.6m, order.TaxesAmt);
        Assert.Equal(3.1m, order.DiscountAmt);
        // The coupon's 10% is taken on the whole 31, giving 3.1. Total is 31 + 2.6 − 3.1 = 30.5,
        // and 20.5 is still due after the 10 cash.
        Assert.Equal(30.5m, order.TotalAmt);
        Assert.Equal(20.5m, order.AmountDue);
        Assert.Equal("Cash", order.PaymentsType);
        Assert.Equal(30.5m, Helper.GetNewOrderPaymentFromOrder(order)!.Amount);
    }

    [Fact]
    public void Combo_slot_without_modifiers_is_charged_and_a_removed_customer_discount_is_gone()
    {
        var combo = Product(10m, taxExcept: true);
        combo.SelectedSubProducts = [new SubProductSelectedDTO { SelectedSubProduct = new SubProductDTO { UnitPrice = 2m, SubProduct = Product(0m) } }];
        var order = new OrderDTO { CustomerDiscountPercent = 10m, Items = [new OrderItemDTO { ProductId = combo.Id, Product = combo, Qty = 1 }] };

        Helper.UpdateOrder(order);
        // 12 = 10 combo + 2 for the chosen slot, and the customer's 10% of it is 1.2.
        Assert.Equal((12m, 1.2m), (order.SubtotalAmt, order.DiscountAmt));

        order.CustomerDiscountPercent = 0m;
        Helper.UpdateOrder(order);
        // The discount is worked out again on each update, so taking the percent away drops it.
        Assert.Equal((12m, 0m), (order.SubtotalAmt, order.DiscountAmt));
    }

    [Theory]
    [InlineData(3, 0, 0, 3)]      // surcharge on the total
    [InlineData(3, 1.25, 0, 1.25)] // a payment that carries its surcharge wins
    [InlineData(0, 0, 2, 2)]      // network fee on the total
    public void Surcharge_and_network_fee_are_added_to_the_total(decimal surchargePercent, decimal paymentSurcharge, decimal networkPercent, decimal added)
    {
        var order = new OrderDTO
        {
            SurchargePercent = surchargePercent,
            NetworkFeePercent = networkPercent,
            Items = [new OrderItemDTO { Product = Product(100m, taxExcept: true) }],
            LPayments = paymentSurcharge > 0 ? [new OrderPaymentModel { SurchargeAmount = paymentSurcharge }] : null,
        };

        Helper.UpdateOrder(order);

        Assert.Equal(100m + added, order.TotalAmt);
    }

    [Theory]
    [InlineData(null, 4, false, 10)]
    [InlineData(LicenseModuleType.Kiosk, 4, false, 7)]
    [InlineData(LicenseModuleType.Elite, 4, false, 10)] // no price for that module: the product's
    [InlineData(LicenseModuleType.Kiosk, 4, true, 0)]   // free line
    public void Line_unit_price_by_module_override_and_free(LicenseModuleType? module, decimal qty, bool free, decimal unit)
    {
        var product = Product(10m, taxExcept: true);
        // The Elite entry has no price, so Elite falls back to the product's 10.
        product.ModulePrices = [new ModulePriceInfo { ModuleType = LicenseModuleType.Kiosk, UnitPrice = 7m }, new ModulePriceInfo { ModuleType = LicenseModuleType.Elite }];

        var line = Helper.UpdateOrderItem(new OrderItemDTO { Product = product, Qty = qty, ModuleType = module, IsFree = free });

        Assert.Equal(unit, line.UnitPrice);
        Assert.Equal(unit * qty, line.TotalAmt);
        // PriceOverride wins over the module price.
        Assert.Equal(3m, Helper.UpdateOrderItem(new OrderItemDTO { Product = product, PriceOverride = 3m, ModuleType = module }).UnitPrice);
    }

    [Fact]
    public void Cancelled_order_charges_no_delivery()
    {
        // The 5 delivery charge is not added to a cancelled order.
        var order = Helper.UpdateOrder(new OrderDTO { Status = OrderStatus.Cancel, DeliveryAmt = 5m });

        Assert.Equal(0m, order.TotalAmt);
    }

    [Fact]
    public void Pickup_time_is_reception_plus_preparation_in_local_time()
    {
        // Utc kind is required, so that ToLocalTime converts rather than treating the time as
        // local.
        var received = new DateTime(2025, 3, 1, 12, 0, 0, DateTimeKind.Utc);
        var order = new OrderDTO
        {
            ReceivedDateTimeUtC = received,
            Items = [new OrderItemDTO { Product = new ProductDTO { DateTimeInfo = new DateTimeInfo { PreparationTime = 25 } } }],
        };

        Assert.Equal(received.AddMinutes(25).ToLocalTime(), Helper.GetOrderTimeToPickup(order));
        Assert.Equal(received.AddMinutes(8).ToLocalTime(), Helper.GetOrderTimeToPickup(new OrderDTOMini { ReceivedDateTimeUtC = received, PreparationTime = 8 }));
    }

    [Theory]
    [InlineData(540, "09:30,10:00,10:30,11:00")] // on the half hour: from half an hour later
    [InlineData(550, "10:00,10:30,11:00")]       // otherwise: next half hour, plus half an hour
    public void Available_times_for_tomorrow_every_half_hour(int openingMinutes, string times)
    {
        var location = Location(TimeSpan.FromMinutes(openingMinutes), new TimeSpan(11, 0, 0));
        var order = new OrderDTO { OrderType = OrderType.PickUp, OrderSpecificationsModel = new() { SpecificationDateType = OrderSpecificationDateType.Tomorrow } };

        Assert.Equal(times, string.Join(",", Helper.GetAvailableTimes(location, order)!.Select(t => t.ToString("HH:mm"))));
    }

    [Theory]
    [InlineData(false, 9, 20, true)]
    [InlineData(false, 13, 20, false)] // 12:00 is before opening
    [InlineData(true, 9, 20, false)]   // pickup disabled
    public void Custom_order_time_must_fall_in_opening_hours(bool pickupDisabled, int opening, int closing, bool valid)
    {
        var location = Location(TimeSpan.FromHours(opening), TimeSpan.FromHours(closing));
        location.DisabledPickUp = pickupDisabled;
        var order = new OrderDTO
        {
            OrderType = OrderType.PickUp,
            OrderSpecificationsModel = new()
            {
                SpecificationDateType = OrderSpecificationDateType.Tomorrow,
                SpecificationTimeType = OrderSpecificationTimeType.AtCustomTime,
                TimeSpecification = new TimeOnly(12, 0),
            },
        };

        var time = Helper.ValidateOrderTime(location, order);

        // In UTC, tomorrow at 12:00 is the returned time. An invalid time gives null.
        Assert.Equal(valid ? DateTime.UtcNow.Date.AddDays(1).AddHours(12) : null, time);
    }

    /// <summary>
    /// Same hours on every weekday in UTC, so the weekday tomorrow falls on does not change the
    /// result.
    /// </summary>
    private static LocationDTO Location(TimeSpan opening, TimeSpan closing) => new()
    {
        TimeZoneId = "UTC",
        DateTimeInfo = new DateTimeInfo
        {
            PickUpDaysWeekInfo = Enum.GetValues<DayOfWeek>().Select(d => new DaysWeekInfo { Day = d, OpeningTime = opening, ClosingTime = closing }).ToList(),
        },
    };

    [Theory]
    [InlineData(TimeAmtType.Minute, 90, "2025-03-01 01:30")]
    [InlineData(TimeAmtType.Hour, 3, "2025-03-01 03:00")]
    [InlineData(TimeAmtType.Day, 3, "2025-03-04 00:00")]
    [InlineData(TimeAmtType.Month, 1, "2025-04-01 00:00")]
    [InlineData(TimeAmtType.Year, 1, "2026-03-01 00:00")]
    public void Expiry_date_adds_the_time_unit(TimeAmtType unit, int amount, string expiry)
    {
        // The unit is added to 2025-03-01 00:00, e.g. 90 minutes gives 01:30.
        Assert.Equal(DateTime.Parse(expiry), Helper.GetExpDate(new DateTime(2025, 3, 1), unit, amount));
    }

    [Theory]
    [InlineData(false, 30, 0)]
    [InlineData(true, 5, 12)]      // 2 + 2 x 5
    [InlineData(true, 12, 29)]     // + surcharge over 10
    [InlineData(true, 30, 90)]     // + surcharge over 25
    public void Delivery_fee_outside_the_area_by_distance(bool outside, decimal miles, decimal fee)
    {
        var business = new BusinessDTO { BaseFee = 2m, CostPerMile = 2m, SurchargeOver10 = 3m, SurchargeOver15 = 5m, SurchargeOver25 = 28m };
        var order = new OrderDTO { OrderType = OrderType.Delivery, Customer = new CustomerDTO { DeliveryOutSideArea = outside, Distance = miles } };

        Assert.Equal(fee, Helper.SetDeliveryBusinessFee(order, business).DeliveryAmt);
    }

    [Fact]
    public void Drawer_count_adds_coins_and_bills()
    {
        var shift = new ShiftEmployeeDTO { Pennies = 3, Nickels = 1, Dimes = 2, Quarters = 4, HalfDollars = 1, Dollars = 2, Fives = 1, Tens = 1, Twenties = 2, Fifties = 1, Hundreds = 1 };

        // Coins 0.03 + 0.05 + 0.20 + 1.00 + 0.50 = 1.78, bills 2 + 5 + 10 + 40 + 50 + 100 = 207,
        // total 208.78.
        Assert.Equal(208.78m, Helper.UpdateShiftEmployee(shift).DrawerAmt);
    }

    [Theory]
    [InlineData("https://host//api///orders", "https://host/api/orders")]
    [InlineData("http://host/a", "http://host/a")]
    public void Url_loses_repeated_slashes_but_keeps_the_scheme(string url, string normalized)
    {
        Assert.Equal(normalized, Helper.NormalizeUrl(url));
    }

    [Theory]
    [InlineData(" 000123 ", "123")]
    [InlineData("0000", "0")]
    [InlineData("", "0")]
    public void Left_zeros_are_removed(string input, string output)
    {
        Assert.Equal(output, Helper.RemoveLeftZeros(input));
    }

    [Fact]
    public void Otp_is_four_digits()
    {
        Assert.Matches("^[0-9]{4}$", Helper.OtpGenerator());
    }

    [Fact]
    public void Comparer_matches_by_key()
    {
        // Equality goes by OrderNumber alone.
        var comparer = new GenericEqualityComparer<OrderDTOMini, string>(x => x.OrderNumber);

        Assert.True(comparer.Equals(new OrderDTOMini { OrderNumber = "7" }, new OrderDTOMini { OrderNumber = "7" }));
        Assert.False(comparer.Equals(new OrderDTOMini { OrderNumber = "7" }, new OrderDTOMini { OrderNumber = "8" }));
    }
}
