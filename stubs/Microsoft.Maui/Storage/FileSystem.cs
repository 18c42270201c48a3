// Stand-in for Microsoft.Maui.Storage.FileSystem (Microsoft.Maui.Essentials).
// The app's data folder is the environment variable POS_DATA_DIR when set, else a per-user folder named after the app;
// it is created when missing. App package files are the files shipped in the app's base directory.
using System.Reflection;

namespace Microsoft.Maui.Storage;

public static class FileSystem
{
    const string DataDirVariable = "POS_DATA_DIR";

    public static string AppDataDirectory
    {
        get
        {
            var dir = Environment.GetEnvironmentVariable(DataDirVariable);
            if (string.IsNullOrWhiteSpace(dir))
            {
                var appName = Assembly.GetEntryAssembly()?.GetName().Name ?? "Pos";
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), appName);
            }
            dir = Path.GetFullPath(dir);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    public static Task<Stream> OpenAppPackageFileAsync(string filename)
    {
        ArgumentException.ThrowIfNullOrEmpty(filename);
        return Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
    }
}
