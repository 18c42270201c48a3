using DBModel;

namespace Pos.Services;

/// <summary>
/// Opens the cash drawer connected to the receipt printer.
/// </summary>
public interface ICashDrawerService
{
    /// <summary>Opens the drawer using the currently selected receipt printer.</summary>
    Task<bool> OpenAsync();

    /// <summary>
    /// Opens the drawer using a specific printer.
    /// </summary>
    Task<bool> OpenAsync(PrinterTB printer);
}
