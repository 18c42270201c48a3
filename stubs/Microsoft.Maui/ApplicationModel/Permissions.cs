// Stand-in for Microsoft.Maui.ApplicationModel.Permissions / PermissionStatus (Microsoft.Maui.Essentials): this host has
// no runtime permission model (the Android permissions a subclass names do not exist here), so a platform permission
// is what the process already holds: granted.
namespace Microsoft.Maui.ApplicationModel;

public enum PermissionStatus
{
    Unknown = 0,
    Denied = 1,
    Disabled = 2,
    Granted = 3,
    Restricted = 4,
    Limited = 5
}

public static class Permissions
{
    public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
        new TPermission().CheckStatusAsync();

    public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
        new TPermission().RequestAsync();

    public abstract class BasePermission
    {
        public abstract Task<PermissionStatus> CheckStatusAsync();
        public abstract Task<PermissionStatus> RequestAsync();
    }

    public class BasePlatformPermission : BasePermission
    {
        public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => [];

        public override Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

        public override Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
    }
}
