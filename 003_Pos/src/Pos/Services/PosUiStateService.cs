using Pos.Components.Pages.Restaurant;

namespace Pos.Services
{
    /// <summary>
    /// Estado de UI de la app POS que debe sobrevivir al navegar entre páginas.
    /// </summary>
    public class PosUiStateService : IPosUiStateService
    {
        private int restaurantBoardTabIndex;

        /// <inheritdoc />
        public int RestaurantBoardTabIndex
        {
            get => restaurantBoardTabIndex;
            // Negative values or values at or past Board.TabOrderTypes.Length reset to the first
            // tab. For example, -1 and Length both become 0.
            set => restaurantBoardTabIndex = value < 0
                ? 0
                : value >= Board.TabOrderTypes.Length ? 0 : value;
        }
    }
}
