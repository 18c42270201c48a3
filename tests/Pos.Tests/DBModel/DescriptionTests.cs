using DBModel;
using DBModel.Enums;
using DBModel.Extensions;
using DBModel.Models;
using Xunit;

namespace Pos.Tests.DBModel;

public class DescriptionTests
{
    private enum Plain { FirstValue }

    [Fact]
    public void Description_is_read_from_the_attribute_else_the_name()
    {
        Assert.Equal("FirstValue", new EnumDataType { mEnum = Plain.FirstValue }.Name);
        Assert.Equal("Discount", new RolePermissionTB { PermissionType = RolePermissionType.Discount }.Name);
    }

    [Fact]
    public void An_alias_reads_the_description_of_the_member_it_stands_for()
    {
        Assert.Equal("Preparing", OrderStatus.Cooking.GetDescription());
    }

    /// <summary>
    /// Each payment type appears once, in order of first use, joined by ";" with no spaces. Cash,
    /// Card, Cash gives "Cash;Credit Card", and an order with no payments gives "", not null.
    /// </summary>
    [Fact]
    public void Payment_types_are_joined_once_each()
    {
        var order = new OrderDTO
        {
            LPayments =
            [
                new OrderPaymentModel { PaymentMethodType = PaymentMethodType.Cash },
                new OrderPaymentModel { PaymentMethodType = PaymentMethodType.CreditCard },
                new OrderPaymentModel { PaymentMethodType = PaymentMethodType.Cash },
            ]
        };

        Assert.Equal("Cash;Credit Card", order.GetPaymentsType());
        Assert.Equal("", new OrderDTO().GetPaymentsType());
    }
}
