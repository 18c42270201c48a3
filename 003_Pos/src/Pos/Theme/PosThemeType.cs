/*
 * Lists the three theme options that can be selected.
 */
namespace Pos.Theme;

public enum PosThemeType
{
    DarkPro,
    LightClean,
    BrandNeutral
}
