// Stands in for Java.Util.UUID of .NET for Android (Mono.Android).
namespace Java.Util;

/// <summary>
/// Equals and GetHashCode are not overridden, so equal UUIDs compare unequal, unlike Java.
/// </summary>
public sealed class UUID : Java.Lang.Object
{
    private readonly Guid value;

    private UUID(Guid value)
    {
        this.value = value;
    }

    /// <summary>Parses the standard 8-4-4-4-12 hex form; a malformed name throws, as in Java.</summary>
    public static UUID FromString(string name) => new(Guid.ParseExact(name, "D"));

    public override string ToString() => value.ToString("D");
}
