/*
 * Finds the signed-in user once and answers permission checks from cached data. GetUserAsync loads
 * the full role list, reads the NameIdentifier claim from the authentication state and fetches
 * that user, keeping both in fields. ValidatePermission reads only this cache, so it returns false
 * until GetUserAsync or ValidatePermissionAsync has filled it.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace ShareServices.ClientServices
{
    public class CurrentUserService : ICurrentUserService
    {
        AuthenticationStateProvider authStateProvider;
        IUserService userService;
        IRoleService roleService;
        public CurrentUserService(AuthenticationStateProvider authStateProvider, IUserService userService, IRoleService roleService)
        {
            this.authStateProvider = authStateProvider;
            this.userService = userService;
            this.roleService = roleService;
  
        }
        UserDTO user { get; set; }
        List<RoleDTO> roles { get; set; }
        public async Task<UserDTO?> GetUserAsync()
        {
            try
            {
                // After the first successful load the cached user is returned with no further
                // calls.
                if (user != null)
                    return user;

                roles = roles ?? await roleService.GetAllAsync();



                string userId = (await authStateProvider.GetAuthenticationStateAsync()).User.FindFirstValue(ClaimTypes.NameIdentifier)!;

                user =await userService.Get(userId);
               
                return user;
            }
            catch (Exception ex)
            {
                // Any exception from the role load, the auth state or the user lookup ends in the
                // null return below.
                ;
            }
            return null;
        }
        public async Task<bool> ValidatePermissionAsync(RolePermissionType PermissionType)
        {
            try
            {
                user = user ?? await GetUserAsync();
              

                return ValidatePermission(PermissionType);

            }
            catch (Exception ex)
            {
                ;
            }
            return false;
        }
        public bool ValidatePermission(RolePermissionType PermissionType)
        {
            try
            {
                if (user == null)
                    return false;
                // A General role type passes every check without looking at roles.
                if (user.UserRoleType== enumUserRoleType.General)
                    return true;


                if (user?.LRoles?.Count > 0)
                    foreach (RoleDTO usrRole in user.LRoles)
                    {
                        // The permissions checked are those on the matching entry of the cached
                        // full role list, found by Id; the first role granting the permission
                        // returns true.
                        var role = roles.FirstOrDefault(x => x.Id == usrRole.Id);
                        if (role?.Permissions?.FirstOrDefault(x => x.PermissionType == PermissionType) != null)
                            return true;
                    }
            }
            catch { }

            return false;
        }

    }
}
