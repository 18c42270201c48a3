using DBModel;
using DBModel.Enums;
using DBModel.Helper;
using Xunit;

namespace Pos.Tests.DBModel;

public class KdsVisibilityRulesTests
{
    /// <summary>
    /// A line shows in the kitchen only if it is not deleted, not void or refunded, and not on a
    /// retail order. A missing product (null) is expected to count as needing preparation.
    /// </summary>
    [Theory]
    [InlineData(OrderType.DineIn, false, OrderItemStatus.Done, true, true)]
    [InlineData(OrderType.Delivery, false, OrderItemStatus.Done, null, true)]   // product not loaded
    [InlineData(OrderType.PickUp, false, OrderItemStatus.Done, false, false)]  // nothing to prepare
    [InlineData(OrderType.Retail, false, OrderItemStatus.Done, true, false)]   // retail sale
    [InlineData(OrderType.DineIn, true, OrderItemStatus.Done, true, false)]    // deleted line
    [InlineData(OrderType.DineIn, false, OrderItemStatus.Void, true, false)]
    [InlineData(OrderType.DineIn, false, OrderItemStatus.Refund, true, false)]
    public void Kitchen_sees_live_lines_to_prepare(OrderType orderType, bool deleted, OrderItemStatus status, bool? requiresPreparation, bool visible)
    {
        var item = new OrderItemDTO
        {
            Deleted = deleted,
            Status = status,
            Product = requiresPreparation is null ? null : new ProductDTO { RequiresPreparation = requiresPreparation.Value }
        };

        Assert.Equal(visible, KdsVisibilityRules.IsVisible(orderType, item));
    }

    /// <summary>
    /// TotalItems counts every line, including the deleted one, while KdsTotalItems counts one.
    /// That 1 relies on a new ProductTB counting as needing preparation, and on the Delete status
    /// taking the third line out.
    /// </summary>
    [Fact]
    public void Order_counts_only_the_kitchen_lines()
    {
        var order = new OrderTB
        {
            OrderType = OrderType.TakeOut,
            Items =
            [
                new OrderItemTB { Product = new ProductTB() },
                new OrderItemTB { Product = new ProductTB { RequiresPreparation = false } },
                new OrderItemTB { Product = new ProductTB(), Status = OrderItemStatus.Delete },
            ]
        };
        // The DTO lines have no product at all; the undeleted one still counts, as in the
        // null-product case above.
        var dto = new OrderDTO { OrderType = OrderType.TakeOut, Items = [new OrderItemDTO(), new OrderItemDTO { Deleted = true }] };

        Assert.Equal(3, order.TotalItems);
        Assert.Equal(1, order.KdsTotalItems);
        Assert.Equal(1, dto.KdsTotalItems);

        // Only the order type changes here, and a retail order drops to 0 kitchen lines with the
        // same items.
        order.OrderType = OrderType.Retail;
        Assert.Equal(0, order.KdsTotalItems);
    }
}
