using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Bunit;
using DBModel.Enums;
using MudBlazor;
using Pos.Components.Components;
using Pos.Services;
using Radzen.Blazor;
using ShareServices.ClientServices;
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

    private async Task<JsonArray> Mails() => (await server.Client().GetFromJsonAsync<JsonObject>("api/EmailNotification/GetAllAsync"))!["Data"]!.AsArray();

    // The four digits e-mailed to the user after the first `sent` mails, typed into the open code dialog (or wrong ones), and submitted.
    private async Task SubmitMailedCode(IRenderedComponent<MudDialogProvider> dialogs, int sent, string to, bool right)
    {
        dialogs.WaitForComponent<RadzenSecurityCode>(Wait);
        var mails = await Mails();
        for (var i = 0; i < 100 && mails.Count <= sent; i++, await Task.Delay(100)) mails = await Mails();
        var mail = mails.Last()!;
        Assert.Equal(to, (string?)mail["To"]);
        var code = ((string)mail["Body"]!)[^4..];
        await dialogs.InvokeAsync(() => dialogs.FindComponent<RadzenSecurityCode>().Instance.ValueChanged.InvokeAsync(right ? code : code == "0000" ? "1111" : "0000"));
        await dialogs.InvokeAsync(() => dialogs.FindAll("button").First(b => b.TextContent.Trim() == Text("Submit")).Click());
    }

    [Theory]
    [InlineData("1001", true)]    // the admin's code overrides, with the code e-mailed to the admin
    [InlineData("2002", false)]   // the cashier's own roles do not hold it
    [InlineData(null, false)]     // cancelled
    public async Task A_missing_permission_asks_for_a_supervisor_code(string? code, bool granted)
    {
        var dialogs = Render<MudDialogProvider>();
        var permissions = await SignedInCashier();
        var sent = (await Mails()).Count;

        var check = permissions.ValidatePermission(RolePermissionType.Discount);
        dialogs.WaitForComponent<NumericKeyboardDialog>();
        IMudDialogInstance dialog = dialogs.FindComponent<MudDialogContainer>().Instance;
        await dialogs.InvokeAsync(() => { if (code == null) dialog.Cancel(); else dialog.Close(DialogResult.Ok(code)); });
        if (granted)
        {
            await Task.WhenAny(check, Task.Delay(1000));
            Assert.False(check.IsCompleted); // the id alone is no proof
            await SubmitMailedCode(dialogs, sent, "admin@demo.local", true);
        }

        Assert.Equal(granted, await check.WaitAsync(Wait));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task A_permission_marked_for_two_factor_takes_the_code_sent_by_email_and_refuses_a_wrong_one(bool rightCode)
    {
        var dialogs = Render<MudDialogProvider>();
        var permissions = await SignedInCashier();
        var roles = Get<IRoleService>();
        var role = await roles.GetAsync(PosApiServer.Cashier);
        role.Permissions.First(p => p.PermissionType == RolePermissionType.InvoiceHistory).TwoFactorAuth = true;
        await roles.SaveAsync(role);

        var sent = (await Mails()).Count;
        var check = permissions.ValidatePermission(RolePermissionType.InvoiceHistory);
        await SubmitMailedCode(dialogs, sent, "cashier@demo.local", rightCode);

        if (!rightCode)
        {
            await Task.WhenAny(check, Task.Delay(1000));
            Assert.False(check.IsCompleted);
            // A third wrong code ends the dialog: four digits are not to be tried one after another.
            await SubmitMailedCode(dialogs, sent, "cashier@demo.local", false);
            await SubmitMailedCode(dialogs, sent, "cashier@demo.local", false);
        }
        Assert.Equal(rightCode, await check.WaitAsync(Wait));
    }
}
