// Stand-in for Microsoft.Maui.Storage.Preferences (Microsoft.Maui.Essentials): values persist in
// "preferences.json" under FileSystem.AppDataDirectory. Setting null removes the key, as in MAUI.
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.Maui.Storage;

public static class Preferences
{
    static readonly FileStore store = new("preferences.json");

    [return: NotNullIfNotNull(nameof(defaultValue))]
    public static string? Get(string key, string? defaultValue) => store.Get(key) ?? defaultValue;

    public static void Set(string key, string? value) => store.Set(key, value);

    public static void Remove(string key) => store.Set(key, null);
}
