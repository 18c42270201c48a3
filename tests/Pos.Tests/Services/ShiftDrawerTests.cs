using Bunit;
using DBModel;
using DBModel.Enums;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Pos.Components.Components;
using Pos.Services;
using Pos.Tests.Validation;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.Services;

[Collection(nameof(PrintingServer))]
public class ShiftDrawerTests(PrintingServer server)
{
    private const string Admin = "5eed0000-0000-4000-8000-00000000001e";

    // Answers the dialog on top (the close confirmation or the drawer count) as the cashier would.
    private static async Task Answer<TDialog>(IRenderedComponent<MudDialogProvider> dialogs, Func<TDialog, object> result) where TDialog : Microsoft.AspNetCore.Components.IComponent
    {
        var dialog = dialogs.WaitForComponent<TDialog>();
        IMudDialogInstance instance = dialogs.FindComponents<MudDialogContainer>().Last().Instance;
        await dialogs.InvokeAsync(() => instance.Close(DialogResult.Ok(result(dialog.Instance))));
    }

    [Fact]
    public async Task A_shift_is_opened_with_the_drawer_count_and_closed_after_confirming_and_each_is_printed()
    {
        using var db = new LocalDb();
        await using var ctx = new BunitContext();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        ctx.Services.AddPos(server.Url, db);
        ctx.Services.AddSingleton(ValidatorTests.Lang);
        ctx.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        var dialogs = ctx.Render<MudDialogProvider>();
        var app = ctx.Services;
        var role = await app.GetRequiredService<IRoleService>().SaveAsync(new RoleDTO
        {
            Name = "Shift lead", Permissions = [new RolePermissionDTO { PermissionType = RolePermissionType.OpenCloseCash }]
        });
        await app.GetRequiredService<IUserAuthenticationService>().SaveAsync(new UserAuthenticationTB { UserId = Admin, SelectedRole = role });
        await app.GetRequiredService<IPrinterSettingsService>().SaveAsync(new PrinterTB { Name = "Receipt", PrinterPath = server.PrinterPath("Receipt"), PaperWidth = 3.14m, PaperHeight = 11 });
        var shifts = app.GetRequiredService<IShiftDrawerService>();
        var employees = app.GetRequiredService<IShiftEmployeeService>();
        var jobs = Directory.GetFiles(server.Jobs).Length;

        var open = shifts.CheckEmployeeShift();
        await Answer<ShiftDrawerDialog>(dialogs, d => { d.data.Twenties = 5; d.data.DrawerAmt = 100; return d.data; });
        Assert.True(await open.WaitAsync(TimeSpan.FromSeconds(10)));
        var opened = await employees.GetLastByUserAsync(Admin);
        Assert.Equal((ShiftEmployeeType.Open, 5, 100m), (opened.ShiftType, opened.Twenties, opened.DrawerAmt));
        Assert.True(await shifts.CheckEmployeeShift());   // already open: no count asked

        var close = shifts.CheckEmployeeShift(closeShift: true);
        await Answer<ConfirmationDialog>(dialogs, _ => true);
        await Answer<ShiftDrawerDialog>(dialogs, d => { d.data.Twenties = 6; return d.data; });
        Assert.True(await close.WaitAsync(TimeSpan.FromSeconds(10)));
        Assert.Equal((ShiftEmployeeType.Close, 6), ((await employees.GetLastByUserAsync(Admin)).ShiftType, (await employees.GetLastByUserAsync(Admin)).Twenties));

        await Task.Delay(500);
        Assert.Equal(jobs + 2, Directory.GetFiles(server.Jobs).Length);
    }
}
