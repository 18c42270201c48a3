using DBModel.Enums;
using Microsoft.AspNetCore.Components;
using Pos.Services;

namespace Pos.Components.Pages.PosScreen
{
    /// <summary>
    /// The POS (retail) selling screen that Home and the order detail page open: the selling screen of
    /// PosScreenRestaurant (cart, button sections, button functions, payment), for a retail order.
    /// (/posscreen/{BottomNavigationIndex} is the orders board the order detail returns to.)
    /// </summary>
    [Route("/posscreen")]
    public class Index : PosScreenRestaurant.Index
    {
        protected override OrderType NewOrderType => OrderType.Retail;

        [Inject] private IShoppingCartLocalService shoppingCarts { get; set; } = default!;

        // An empty cart not yet saved gives way to this screen's own new order (the restaurant's boards set up the carts
        // they open on /posscreenrest, with their table or customer; a table is freed).
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            if (shoppingCart?.Order is { } order && order.Id == Guid.Empty && !(order.Items?.Count > 0))
                shoppingCart = await shoppingCarts.NewShoppingCartAsync(NewOrderType);
        }
    }
}
