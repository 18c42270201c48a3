/*
 * Decides whether the signed-in user may go on past a cash drawer shift check, and walks them
 * through opening or closing a shift when one is needed. CheckEmployeeShift reads the first stored
 * authentication record and lets users without the open/close cash permission straight through. It
 * also returns early when the user's latest shift already has the requested type. Otherwise it
 * asks for confirmation when closing, shows the drawer amount dialog prefilled with the user and
 * shift type, saves what the dialog returns and prints the open/close shift report.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Pos.Components.Components;
using Pos.Services;
using ShareServices.ClientServices;
using IAuthenticationService = ShareServices.ClientServices.IAuthenticationService;

namespace Pos.Services;

public class ShiftDrawerService : IShiftDrawerService, IDisposable
{
    private readonly IUserAuthenticationService userAuthenticationService;
    private readonly IAuthenticationService authenticationService;
    private readonly ICheckPermissionsService checkPermissionsService;
    private readonly IShiftEmployeeService shiftEmployeeService;
    private readonly IUserService userService;
    private readonly IDialogService dialogService;
    private readonly IPrintDocumentsService printDocumentsService;

    public ShiftDrawerService(IUserAuthenticationService userAuthenticationService, IAuthenticationService authenticationService, ICheckPermissionsService checkPermissionsService, IShiftEmployeeService shiftEmployeeService, IUserService userService, IDialogService dialogService, IPrintDocumentsService printDocumentsService)
    {
        this.userAuthenticationService = userAuthenticationService;
        this.authenticationService = authenticationService;
        this.checkPermissionsService = checkPermissionsService;
        this.shiftEmployeeService = shiftEmployeeService;
        this.userService = userService;
        this.dialogService = dialogService;
        this.printDocumentsService = printDocumentsService;
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Returns true when the user may continue: they lack the permission, their latest shift
    /// already matches the request, or a new shift was saved and its report printed. Returns false
    /// when there is no authentication record, either dialog is canceled, the drawer dialog returns
    /// no data, the save returns null, or an exception is thrown. closeShift picks the close flow
    /// instead of the open flow.
    /// </summary>
    public async Task<bool> CheckEmployeeShift(bool closeShift = false)
    {
        try
        {
            UserAuthenticationTB? userAuth = await userAuthenticationService.GetFirstAsync();
            if (userAuth is not null)
            {
                // valido si tiene permisos para abrir/cerrar caja
                bool havePermission = await checkPermissionsService.CheckPermission(RolePermissionType.OpenCloseCash, false);
                // Users who cannot open or close the cash drawer are not held by shift state, so
                // they pass with true.
                if (!havePermission)
                {
                    return true;
                }


                // valido si esta pendiente por abrir caja
                ShiftEmployeeDTO? shiftEmployee = await shiftEmployeeService.GetLastByUserAsync(userAuth.UserId);
                // Only the latest shift record counts. For example, closing while the last record
                // is Close means the shift is already closed, so the method returns true. With no
                // record at all, neither check matches and the dialog flow runs.
                if (closeShift)
                {
                    if (shiftEmployee is not null && shiftEmployee.ShiftType == ShiftEmployeeType.Close)
                    {
                        return true;
                    }
                }
                else
                {
                    if (shiftEmployee is not null && shiftEmployee.ShiftType == ShiftEmployeeType.Open)
                    {
                        return true;
                    }
                }

                // si no tiene apertura abierta entonces lleno el formulario de apertura
                UserDTO? user = await userService.Get(userAuth.UserId);
                if (closeShift)
                {
                    DialogParameters<ConfirmationDialog> paramsConfirmation = new DialogParameters<ConfirmationDialog>();
                    paramsConfirmation.Add(x => x.ContentText, "Would you like to close your shift?");
                    paramsConfirmation.Add(x => x.ButtonText, "Accept");
                    paramsConfirmation.Add(x => x.Color, Color.Error);

                    DialogOptions optionsConfirmation = new()
                    {
                        CloseButton = true,
                        MaxWidth = MaxWidth.Large,
                        FullWidth = true,
                        BackdropClick = false
                    };

                    IDialogReference dialogConfirmation = await dialogService.ShowAsync<ConfirmationDialog>("Confirmation", paramsConfirmation, optionsConfirmation);
                    DialogResult result = await dialogConfirmation.Result;

                    // A null result counts as not canceled, so the flow goes on to the drawer
                    // dialog.
                    if (result?.Canceled ?? false)
                    {
                        return false;
                    }
                }

                // The dialog edits and returns this object; EmployeeId and ShiftType here decide
                // which shift is saved.
                ShiftEmployeeDTO formData = new()
                {
                    EmployeeId = userAuth.UserId,
                    ShiftType = closeShift ? ShiftEmployeeType.Close : ShiftEmployeeType.Open,
                    Employee = user?.Person
                };

                DialogParameters<ShiftDrawerDialog> parameters = new DialogParameters<ShiftDrawerDialog>();
                parameters.Add(x => x.data, formData);

                DialogOptions options = new()
                {
                    CloseButton = true,
                    MaxWidth = MaxWidth.ExtraExtraLarge,
                    FullWidth = true,
                    BackdropClick = false,
                };

                IDialogReference dialog = await dialogService.ShowAsync<ShiftDrawerDialog>(closeShift ? "CLOSE DRAWER AMOUNT" : "START DRAWER AMOUNT", parameters, options);
                DialogResult result2 = await dialog.Result;

                // Goes on only when the dialog was neither canceled nor returned empty Data. The
                // cast below expects Data to be a ShiftEmployeeDTO; any other type throws and ends
                // in the catch, which returns false.
                if (!(result2?.Canceled == true || result2?.Data is null))
                {
                    formData = (ShiftEmployeeDTO)result2.Data;
                    // The saved record replaces the earlier lookup; a null save skips printing and
                    // falls through to false.
                    shiftEmployee = await shiftEmployeeService.SaveAsync(formData);
                    if (shiftEmployee is not null)
                    {
                        // The report request uses the same shift type and employee id as the saved
                        // form, so the printout covers the shift just recorded.
                        await printDocumentsService.PrintRptOpenCloseShiftAsync(new RptEmployeeShiftRequest
                        {
                            shiftEmployeeType = closeShift ? ShiftEmployeeType.Close : ShiftEmployeeType.Open,
                            UserId = formData.EmployeeId
                        });

                        return true;
                    }
                }
                
                userAuth = null;
                user = null;
                formData = null;
            }

            return false;
        }
        catch (Exception ex)
        {
            // Any failure, from the dialogs, the save or the printing, is swallowed and reported
            // only as false, so callers cannot tell it from a cancel.
            return false;
        }
    }
}
