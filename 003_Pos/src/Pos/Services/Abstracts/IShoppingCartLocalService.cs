/*
 * Declares the local cart contract, where each async operation takes or returns a ShoppingCartTB.
 * It covers fetching by order type (Normal by default), saving, updating, deleting, cancelling
 * (optionally cancelling the order too), adding and removing order items, choosing a location,
 * putting the order on hold, saving the order and starting a new cart. UpdatedNotificationEvent
 * carries a cart to subscribers, and myShoppingCart exposes the cart currently held.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using Pos.Helper;
using System;
using System.Threading.Tasks;

namespace Pos.Services
{
    /// <summary>
    /// Local shopping cart handling.
    /// </summary>
    public interface IShoppingCartLocalService
    {
        event Action<ShoppingCartTB> UpdatedNotificationEvent;
        ShoppingCartTB myShoppingCart { get; set; }

        Task<ShoppingCartTB> GetShoppingCartAsync(OrderType orderType = OrderType.Normal);
        Task<ShoppingCartTB> SaveShoppingCartAsync(ShoppingCartTB data);
        Task<ShoppingCartTB> DeleteShoppingCartAsync();
        Task<ShoppingCartTB> CancelShoppingCartAsync(bool cancelOrder = false);
        Task<ShoppingCartTB> UpdateShoppingCartAsync(ShoppingCartTB data);
        Task<ShoppingCartTB> AddOrderProduct(ShoppingCartTB data, OrderItemDTO item);
        Task<ShoppingCartTB> DeleteOrderProduct(ShoppingCartTB data, OrderItemDTO item);
        Task<ShoppingCartTB> SelectLocation(ShoppingCartTB data, LocationDTO location);
        Task<ShoppingCartTB> PutOnHoldOrderAsync(ShoppingCartTB data);
        Task<ShoppingCartTB> SaveOrderAsync(ShoppingCartTB data);
        Task<ShoppingCartTB> NewShoppingCartAsync(OrderType orderType);
        Task UpdateOrderTableAsync(OrderDTO data);
    }
}
