// Stand-in for Microsoft.Maui.ApplicationModel.Permissions / PermissionStatus (Microsoft.Maui.Essentials): this host has
// no runtime permission model (the Android permissions a subclass names do not exist here), so a platform permission
// is what the process already holds: granted.
namespace Microsoft.Maui.ApplicationModel;

public enum PermissionStatus
{
    Granted = 3
}

public static class Permissions
{
    public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePlatformPermission, new() =>
        new TPermission().CheckStatusAsync();

    public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePlatformPermission, new() =>
        new TPermission().RequestAsync();

    public class BasePlatformPermission
    {
        public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => [];

        /// <summary>
        /// Granted whatever RequiredPermissions lists; MAUI checks each listed Android permission.
        /// </summary>
        public Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

        public Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
    }
}
