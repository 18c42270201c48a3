namespace Pos.Services;

/// <summary>POS UI state only.</summary>
public interface IPosUiStateService
{
    /// <summary>
    /// Kept in a service so the tab index is not tied to a single page instance.
    /// </summary>
    int RestaurantBoardTabIndex { get; set; }
}
