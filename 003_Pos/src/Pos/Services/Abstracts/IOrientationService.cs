using DBModel.Enums;

namespace Pos.Services;

/// <summary>
/// Applies the device orientation lock that comes from the POS terminal settings.
/// </summary>
public interface IOrientationService
{
    /// <summary>Applies a mode.</summary>
    void Apply(ScreenOrientationMode mode);

    /// <summary>
    /// Loads the screen orientation from the settings and applies it.
    /// </summary>
    Task ApplyFromSettingsAsync();
}
