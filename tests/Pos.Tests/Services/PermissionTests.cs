using Bunit;
using DBModel.Enums;
using MudBlazor;
using Pos.Components.Components;
using Pos.Services;
using Xunit;

namespace Pos.Tests.Services;

/// <summary>Permission checks against the signed-in cashier's role on the server, and the supervisor override typed in the keypad dialog.</summary>
public class PermissionTests(PosApiServer server) : PosApp(server)
{
    // The cashier signed in on this terminal, working in the Cashier role.
    private async Task<ICheckPermissionsService> SignedInCashier()
    {
        await SignIn(PosApiServer.Cashier, PosApiServer.CashierUser);
        return Get<ICheckPermissionsService>();
    }

    [Theory]
    [InlineData(RolePermissionType.HoldInvoices, false, true)]   // in the cashier's role
    [InlineData(RolePermissionType.Discount, false, false)]      // not in it
    [InlineData(RolePermissionType.Discount, true, false)]       // and the cashier is no admin
    public async Task A_permission_is_granted_by_the_working_role(RolePermissionType type, bool checkAdmin, bool granted)
    {
        var permissions = await SignedInCashier();

        Assert.Equal(granted, await permissions.CheckPermission(type, checkAdmin));
    }

    [Theory]
    [InlineData("1001", true)]    // the admin's code overrides
    [InlineData("2002", false)]   // the cashier's own roles do not hold it
    [InlineData(null, false)]     // cancelled
    public async Task A_missing_permission_asks_for_a_supervisor_code(string? code, bool granted)
    {
        var dialogs = Render<MudDialogProvider>();
        var permissions = await SignedInCashier();

        var check = permissions.ValidatePermission(RolePermissionType.Discount);
        dialogs.WaitForComponent<NumericKeyboardDialog>();
        IMudDialogInstance dialog = dialogs.FindComponent<MudDialogContainer>().Instance;
        await dialogs.InvokeAsync(() => { if (code == null) dialog.Cancel(); else dialog.Close(DialogResult.Ok(code)); });

        Assert.Equal(granted, await check.WaitAsync(Wait));
    }
}
