using MudBlazor;

namespace Pos.Helper;

/// <summary>
/// Shared input modes so barcode fields behave identically across the POS screens.
/// </summary>
public static class PosInput
{
    /// <summary>
    /// Screens share this one read-only value so every barcode field uses the same input mode.
    /// </summary>
    public static readonly InputMode ScanInputMode;
}
