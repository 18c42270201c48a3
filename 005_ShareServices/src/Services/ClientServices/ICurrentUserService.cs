/*
 * Exposes the signed-in user as a nullable UserDTO and checks a RolePermissionType, in both
 * awaitable and synchronous forms.
 */
using System.Threading.Tasks;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface ICurrentUserService
{
    Task<UserDTO?> GetUserAsync();
    Task<bool> ValidatePermissionAsync(RolePermissionType PermissionType);
    bool ValidatePermission(RolePermissionType PermissionType);
}
