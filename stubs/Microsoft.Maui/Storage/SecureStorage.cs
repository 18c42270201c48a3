// Stand-in for Microsoft.Maui.Storage.SecureStorage (Microsoft.Maui.Essentials): this host has no OS key store, so
// values persist in "securestorage.json" under FileSystem.AppDataDirectory, readable by the owning user only.
namespace Microsoft.Maui.Storage;

public interface ISecureStorage
{
    Task<string?> GetAsync(string key);

    Task SetAsync(string key, string value);
}

public static class SecureStorage
{
    public static ISecureStorage Default { get; } = new FileSecureStorage();

    sealed class FileSecureStorage : ISecureStorage
    {
        readonly FileStore store = new("securestorage.json", ownerOnly: true);

        public Task<string?> GetAsync(string key)
        {
            ArgumentException.ThrowIfNullOrEmpty(key);
            return Task.FromResult(store.Get(key));
        }

        public Task SetAsync(string key, string value)
        {
            ArgumentException.ThrowIfNullOrEmpty(key);
            ArgumentNullException.ThrowIfNull(value);
            store.Set(key, value);
            return Task.CompletedTask;
        }
    }
}
