using DBModel.Enums;

namespace DBModel.Helper
{
    /// <summary>
    /// Which order lines the kitchen display (KDS) shows: live lines (not deleted, voided or refunded)
    /// of products that require preparation; retail sales never go to the kitchen.
    /// A line whose product is not loaded counts as one to prepare (products require preparation by default).
    /// </summary>
    public static class KdsVisibilityRules
    {
        public static bool IsVisible(OrderType orderType, OrderItemTB item)
        {
            return item != null && IsVisible(orderType, item.Deleted, item.Status, item.Product?.RequiresPreparation);
        }

        public static bool IsVisible(OrderType orderType, OrderItemDTO item)
        {
            return item != null && IsVisible(orderType, item.Deleted, item.Status, item.Product?.RequiresPreparation);
        }

        private static bool IsVisible(OrderType orderType, bool deleted, OrderItemStatus status, bool? requiresPreparation)
        {
            return orderType != OrderType.Retail
                && !deleted
                && status == OrderItemStatus.Done
                && (requiresPreparation ?? true);
        }
    }
}
