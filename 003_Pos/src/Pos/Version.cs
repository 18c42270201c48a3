/*
 * Compile-time version constants; Full matches Display and Stamp joined by a plus sign.
 */
namespace Pos;

public static class AppVersion
{
    public const string Display = "1.0.2431.386";

    public const string Stamp = "260828.0626";

    public const int Code = 3501026;

    public const string Full = "1.0.2431.386+260828.0626";
}
