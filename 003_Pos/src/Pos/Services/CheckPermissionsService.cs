/*
 * Decides whether the signed-in user may perform a permission-guarded action, reading the first
 * stored authentication record and its selected role, then looking the permission up in that
 * role's permission list. ValidatePermission is interactive: if the selected role does not grant
 * the permission, a numeric keyboard dialog lets someone type a user id, and that user's roles or
 * administrator status decide whether a code dialog is shown. CheckPermission answers silently,
 * with no dialogs, optionally letting an administrator pass. Both methods turn any exception into
 * a denial.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using MudBlazor;
using Pos.Components.Components;
using ShareServices.ClientServices;
using System.Linq.Expressions;
using System.Runtime;
using static System.Net.Mime.MediaTypeNames;

namespace Pos.Services
{
    public class CheckPermissionsService : ICheckPermissionsService
    {
        private readonly IUserAuthenticationService userAuthenticationService;
        private readonly IDialogService dialogService;
        private readonly IUserService userService;
        private readonly IRoleService roleService;

        public CheckPermissionsService(IUserAuthenticationService userAuthenticationService, IDialogService dialogService, IUserService userService, IRoleService roleService)
        {
            this.userAuthenticationService = userAuthenticationService;
            this.dialogService = dialogService;
            this.userService = userService;
            this.roleService = roleService;
        }

        public async Task<bool> ValidatePermission(RolePermissionType PermissionType)
        {
            try
            {
                // The stored authentication record supplies both the user id and the selected role
                // used below; without it or a selected role, the method goes straight to the
                // user-id prompt.
                UserAuthenticationTB UserAuthenticationTB = await userAuthenticationService.GetFirstAsync();

                if (UserAuthenticationTB != null && UserAuthenticationTB.SelectedRole != null)
                {
                    RoleDTO? role = await roleService.GetAsync(UserAuthenticationTB.SelectedRole!.Id);

                    if (role != null)
                    {
                        // A permission counts as granted merely by being listed in the role. Its
                        // TwoFactorAuth flag only decides whether the signed-in user must also
                        // pass the code dialog.
                        RolePermissionDTO? Permission = role.Permissions?.FirstOrDefault(x => x.PermissionType == PermissionType);

                        if (Permission != null)
                        {
                            if (Permission.TwoFactorAuth)
                            {
                                UserDTO userData = await userService.Get(UserAuthenticationTB.UserId);
                                return await ConfirmAuthenticationCode(userData);
                            }
                            else
                            {
                                return true;
                            }
                        }

                    }

                }

                {
                    //ADMINISTRADOR
                    var parameters = new DialogParameters<NumericKeyboardDialog>();

                    var options = new DialogOptions()
                    {
                        CloseButton = true,
                        MaxWidth = MaxWidth.ExtraSmall,
                        FullWidth = true,
                        BackdropClick = false,
                    };

                    // Reached whenever the selected role does not grant the permission, or no
                    // record, selected role or role exists. Another user may type their id here to
                    // authorise the action, for example a supervisor standing in for a cashier
                    // whose role lacks the permission.
                    var dialog = await dialogService.ShowAsync<NumericKeyboardDialog>($"ENTER USER ID", parameters, options);

                    var ddr = await dialog.Result;
                    var result = ddr;
                    // A cancelled or empty keyboard entry leaves Data null or empty, so the method
                    // falls through to false. An id that GetByCode cannot match also ends in
                    // false.
                    if (!string.IsNullOrEmpty(result.Data as string))
                    {
                        var id = result.Data as string;
                        UserDTO? userData = await userService.GetByCode(id!);
                        if (userData != null)
                        {
                            return await ValidateUserPermission(PermissionType, userData);
                        }

                    }
                    UserAuthenticationTB = null;
                }

                return false;
            }
            catch
            {
                // Failures in the lookups or dialogs deny the permission instead of propagating to
                // the caller.
                return false;
            }
        }

        // Only the user's id was typed, which others may know: the override also takes the code sent to that user.
        private async Task<bool> ValidateUserPermission(RolePermissionType PermissionType, UserDTO user)
        {
            // Administrators need no role that lists the permission; they only have to pass the
            // code dialog.
            if (user.UserRoleType == enumUserRoleType.Administrador)
            {
                return await ConfirmAuthenticationCode(user);
            }

            if (user?.LRoles?.Count > 0)
            {
                foreach (RoleDTO r in user.LRoles)
                {
                    // Each role is reloaded by id through the role service, and the reloaded
                    // permission list is searched rather than the one carried on the user. The
                    // first role that lists the permission ends the loop with the code dialog.
                    // That role's TwoFactorAuth flag is not consulted, so the code is asked every
                    // time.
                    RoleDTO? role = await roleService.GetAsync(r.Id);

                    if (role != null)
                    {
                        RolePermissionDTO? Permission = role.Permissions?.FirstOrDefault(x => x.PermissionType == PermissionType);

                        if (Permission != null)
                        {
                            return await ConfirmAuthenticationCode(user);
                        }

                    }
                }
            }

            return false;
        }

        // The four-digit code sent to the user, typed in its dialog.
        private async Task<bool> ConfirmAuthenticationCode(UserDTO user)
        {
            var parameters = new DialogParameters<TwoFAAuthenticationDialog>
            {
                { x => x.userData, user }
            };

            var options = new DialogOptions()
            {
                CloseButton = true,
                MaxWidth = MaxWidth.ExtraSmall,
                FullWidth = true,
                BackdropClick = false,
            };

            var dialog = await dialogService.ShowAsync<TwoFAAuthenticationDialog>("AUTHENTICATION CODE REQUIRED", parameters, options);

            var dr = await dialog.Result;

            // Only a result marked cancelled yields false; the data the dialog returns is not read
            // here.
            if (dr?.Canceled == true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Answers without any dialog or code entry. checkAdmin lets a user whose UserRoleType is
        /// Administrador pass even when the selected role lacks the permission.
        /// </summary>
        public async Task<bool> CheckPermission(RolePermissionType PermissionType, bool checkAdmin = false)
        {
            try
            {

                UserAuthenticationTB UserAuthenticationTB = await userAuthenticationService.GetFirstAsync();

                if (UserAuthenticationTB != null)
                {
                    if (UserAuthenticationTB.SelectedRole != null)
                    {
                        RoleDTO? role = await roleService.GetAsync(UserAuthenticationTB.SelectedRole!.Id);

                        if (role != null)
                        {
                            RolePermissionDTO? Permission = role.Permissions?.FirstOrDefault(x => x.PermissionType == PermissionType);

                            if (Permission != null)
                            {
                                return true;
                            }
                        }
                    }

                    // Example: an administrator whose selected role lacks the permission gets
                    // false when checkAdmin is false, and true when it is set. A missing selected
                    // role also falls through to this check.
                    if (checkAdmin == true)
                    {
                        UserDTO? userData = await userService.Get(UserAuthenticationTB.UserId);

                        if(userData != null)
                        {
                            if (userData.UserRoleType == enumUserRoleType.Administrador)
                            {
                                return true;
                            }
                        }
                    }

                    UserAuthenticationTB = null;
                }

                return false;
            }
            catch (Exception)
            {
                // As in ValidatePermission, an exception from any lookup counts as no permission.
                return false;
            }
        }
    }
}
