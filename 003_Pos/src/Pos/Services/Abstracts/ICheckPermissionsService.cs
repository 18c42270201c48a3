using DBModel.Enums;

namespace Pos.Services;

/// <summary>
/// Permission checks for the current user against a RolePermissionType.
/// </summary>
public interface ICheckPermissionsService
{
    Task<bool> ValidatePermission(RolePermissionType PermissionType);

    /// <summary>
    /// checkAdmin = if user is admin return true
    /// </summary>
    Task<bool> CheckPermission(RolePermissionType PermissionType, bool checkAdmin = false);
}
