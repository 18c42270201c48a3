using System.ComponentModel;

namespace DBModel.Enums;

/// <summary>
/// Tabs of the sale screen bottom navigation (orders by status)
/// </summary>
public enum BottomNavigationIndex
{
    [Description("New Orders")]
    NewOrders = 0,
    [Description("In Preparation")]
    InPreparation = 1,
    [Description("Ready for Pickup")]
    ReadyForPickup = 2,
    [Description("Delivery")]
    Delivery = 3,
    [Description("Completed")]
    Completed = 4
}
