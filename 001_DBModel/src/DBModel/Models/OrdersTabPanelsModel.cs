/*
 * Holds the order count for one order status and order type pair.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class OrdersTabPanelsModel
    {
        public OrderStatus OrderStatus { get; set; }
        public OrderType OrderType { get; set; }
        public int Total { get; set; }
    }
}
