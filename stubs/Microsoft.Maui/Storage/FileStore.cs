// Part of the Microsoft.Maui.Essentials stand-in: the key/value file that Preferences and SecureStorage persist to,
// a JSON object in FileSystem.AppDataDirectory, rewritten whole (through a temporary file) on every change.
using System.Text.Json;

namespace Microsoft.Maui.Storage;

internal sealed class FileStore(string fileName, bool ownerOnly = false)
{
    readonly object gate = new();

    string FilePath => Path.Combine(FileSystem.AppDataDirectory, fileName);

    public string? Get(string key)
    {
        lock (gate)
            return Load(FilePath).TryGetValue(key, out var value) ? value : null;
    }

    public void Set(string key, string? value)
    {
        lock (gate)
        {
            var path = FilePath;
            var values = Load(path);
            if (value == null)
            {
                if (!values.Remove(key))
                    return;
            }
            else
                values[key] = value;

            var temp = path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(values));
            if (ownerOnly && !OperatingSystem.IsWindows())
                File.SetUnixFileMode(temp, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            File.Move(temp, path, overwrite: true);
        }
    }

    static Dictionary<string, string> Load(string path) =>
        File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new()
            : new();
}
