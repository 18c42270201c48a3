using AKSoftware.Localization.MultiLanguages;
using Bunit;
using DBModel;
using DBModel.Enums;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Pos.Components.Components;
using Pos.Services;
using Pos.Tests.PosApiTests;
using Pos.Tests.Validation;
using Xunit;

namespace Pos.Tests.Services;

/// <summary>Permission checks against the signed-in cashier's role on the server, and the supervisor override typed in the keypad dialog.</summary>
public class PermissionTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    private static readonly Guid CashierRole = Guid.Parse("5eed0000-0000-4000-8000-00000000000b");

    // The cashier signed in on this terminal, working in the Cashier role.
    private async Task<(BunitContext, IRenderedComponent<MudDialogProvider>, ICheckPermissionsService)> SignedInCashier(LocalDb db)
    {
        var ctx = new BunitContext();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        ctx.Services.AddPos(server.Url, db);
        ctx.Services.AddSingleton(ValidatorTests.Lang);
        ctx.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        var dialogs = ctx.Render<MudDialogProvider>();
        await ctx.Services.GetRequiredService<IUserAuthenticationService>().SaveAsync(new UserAuthenticationTB
        {
            UserId = "5eed0000-0000-4000-8000-00000000001f", SelectedRole = new RoleDTO { Id = CashierRole, Name = "Cashier" }
        });
        return (ctx, dialogs, ctx.Services.GetRequiredService<ICheckPermissionsService>());
    }

    [Theory]
    [InlineData(RolePermissionType.HoldInvoices, false, true)]   // in the cashier's role
    [InlineData(RolePermissionType.Discount, false, false)]      // not in it
    [InlineData(RolePermissionType.Discount, true, false)]       // and the cashier is no admin
    public async Task A_permission_is_granted_by_the_working_role(RolePermissionType type, bool checkAdmin, bool granted)
    {
        using var db = new LocalDb();
        var (ctx, _, permissions) = await SignedInCashier(db);
        await using var _ctx = ctx;

        Assert.Equal(granted, await permissions.CheckPermission(type, checkAdmin));
    }

    [Theory]
    [InlineData("1001", true)]    // the admin's code overrides
    [InlineData("2002", false)]   // the cashier's own roles do not hold it
    [InlineData(null, false)]     // cancelled
    public async Task A_missing_permission_asks_for_a_supervisor_code(string? code, bool granted)
    {
        using var db = new LocalDb();
        var (ctx, dialogs, permissions) = await SignedInCashier(db);
        await using var _ctx = ctx;

        var check = permissions.ValidatePermission(RolePermissionType.Discount);
        dialogs.WaitForComponent<NumericKeyboardDialog>();
        IMudDialogInstance dialog = dialogs.FindComponent<MudDialogContainer>().Instance;
        await dialogs.InvokeAsync(() => { if (code == null) dialog.Cancel(); else dialog.Close(DialogResult.Ok(code)); });

        Assert.Equal(granted, await check.WaitAsync(TimeSpan.FromSeconds(10)));
    }
}
