using Bunit;
using DBModel;
using DBModel.Enums;
using MudBlazor;
using Pos.Components.Components;
using Pos.Services;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.Services;

public class ShiftDrawerTests(PosApiServer server) : PosApp(server)
{
    // Answers the dialog on top (the close confirmation or the drawer count) as the cashier would.
    private static async Task Answer<TDialog>(IRenderedComponent<MudDialogProvider> dialogs, Func<TDialog, object> result) where TDialog : Microsoft.AspNetCore.Components.IComponent
    {
        var dialog = dialogs.WaitForComponent<TDialog>();
        // Open dialogs stack, and the top one is the last container.
        IMudDialogInstance instance = dialogs.FindComponents<MudDialogContainer>().Last().Instance;
        await dialogs.InvokeAsync(() => instance.Close(DialogResult.Ok(result(dialog.Instance))));
    }

    [Fact]
    public async Task A_shift_is_opened_with_the_drawer_count_and_closed_after_confirming_and_each_is_printed()
    {
        var dialogs = Render<MudDialogProvider>();
        // A role holding only OpenCloseCash is enough to open and close a shift.
        var role = await Get<IRoleService>().SaveAsync(new RoleDTO
        {
            Name = "Shift lead", Permissions = [new RolePermissionDTO { PermissionType = RolePermissionType.OpenCloseCash }]
        });
        await SignIn(role.Id);
        await Get<IPrinterSettingsService>().SaveAsync(server.Printer("Receipt"));
        var shifts = Get<IShiftDrawerService>();
        var employees = Get<IShiftEmployeeService>();
        var jobs = Directory.GetFiles(server.Jobs).Length;

        var open = shifts.CheckEmployeeShift();
        // 5 twenties make the 100 drawer amount entered with them.
        await Answer<ShiftDrawerDialog>(dialogs, d => { d.data.Twenties = 5; d.data.DrawerAmt = 100; return d.data; });
        Assert.True(await open.WaitAsync(Wait));
        var opened = await employees.GetLastByUserAsync(PosApiServer.Admin);
        Assert.Equal((ShiftEmployeeType.Open, 5, 100m), (opened.ShiftType, opened.Twenties, opened.DrawerAmt));
        // While a shift is open the check passes at once, and no dialog opens.
        Assert.True(await shifts.CheckEmployeeShift());   // already open: no count asked

        // Closing asks for confirmation first, then the drawer count.
        var close = shifts.CheckEmployeeShift(closeShift: true);
        await Answer<ConfirmationDialog>(dialogs, _ => true);
        await Answer<ShiftDrawerDialog>(dialogs, d => { d.data.Twenties = 6; return d.data; });
        Assert.True(await close.WaitAsync(Wait));
        var closed = await employees.GetLastByUserAsync(PosApiServer.Admin);
        Assert.Equal((ShiftEmployeeType.Close, 6), (closed.ShiftType, closed.Twenties));

        await Task.Delay(500);
        // One job for the opening and one for the closing.
        Assert.Equal(jobs + 2, Directory.GetFiles(server.Jobs).Length);
    }
}
