using Bunit;
using DBModel;
using DBModel.Enums;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Pos.Components.Layout;
using Pos.Components.Pages;
using Pos.Components.Pages.Authentication;
using Pos.Services;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.App;

// The start and the terminal's set-up as the program joins them, each page inside the layouts the router puts it in.
public sealed class StartTests(PosApiServer server) : PosApp(server)
{
    /// <summary>
    /// A station with no saved settings goes straight to the connection settings page. One saved
    /// with an ApiUrl counts as enrolled: it first stays on the root page with the licence refusal,
    /// and reaches the same page only after Accept is pressed.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task The_start_sends_a_fresh_terminal_to_enrolment_and_an_enrolled_one_to_the_licence_refusal(bool enrolled)
    {
        if (enrolled)
            await Get<IStationSettingsService>().SaveAsync(new StationSettingsTB { Name = "Till 1", ApiUrl = server.Url });

        var cut = await Page<Home>("");

        if (enrolled)
        {
            // The refusal is matched as literal text, while the button label goes through Text, so
            // a change to either wording breaks this in a different place.
            cut.WaitForAssertion(() => Assert.Contains("Your station could not be registered", cut.Markup), Wait);
            Assert.Equal("http://localhost/", Location);
            cut.FindAll("button").First(b => b.TextContent.Trim() == Text("Accept")).Click();
        }
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/connectionsettingsmain", Location), Wait);
    }

    /// <summary>
    /// DEM001 is expected to be a code the server replacement knows and ZZZ999 one it does not. A
    /// refused code must leave BusinessCode null, so nothing of the enrolment is half-saved.
    /// </summary>
    [Theory]
    [InlineData("DEM001", null)]
    [InlineData("ZZZ999", "ActivationCodeNotFound")]
    public async Task Enrolment_takes_a_known_activation_code_and_refuses_an_unknown_one(string code, string? refusal)
    {
        var stations = Get<IStationSettingsService>();
        // The station is saved as a POS module beforehand because the last assertion expects a hub
        // connection, which only a POS station makes.
        await stations.SaveAsync(new StationSettingsTB { Name = "Till 1", ModuleType = LicenseModuleType.POS });
        var cut = await Page<Pos.Components.Pages.ConnectionSettings.Index>("connectionsettings", typeof(PosScreenLayout));

        Input(cut, "ActivationCode").Change(code);
        cut.Find("form").Submit();

        if (refusal != null)
        {
            cut.WaitForAssertion(() => Assert.Contains(Text(refusal), cut.Find(".mud-alert").TextContent), Wait);
            Assert.Null(Stored<StationSettingsTB>()!.BusinessCode);
            return;
        }
        // The station keeps the registry's server, its location and the device secret; a POS station reconnects to its
        // server's hub and starts again.
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", Location), Wait);
        var station = Stored<StationSettingsTB>()!;
        // The device id sent at enrolment must be the one GetDeviceIdNumber gives, and ApiUrl must
        // be replaced by the server the registry returned.
        Assert.Equal(("DEM001", server.Url, await stations.GetDeviceIdNumber()), (station.BusinessCode, station.ApiUrl, station.DeviceId));
        Assert.NotNull(station.LocationId);
        // The device secret is expected in secure storage only; the next line checks that no copy
        // is left in plain preferences under the same key.
        Assert.Equal(ShareLibrary.Helper.DeviceSecret, await SecureStorage.Default.GetAsync("enroll_device_secret"));
        Assert.Null(Preferences.Get("enroll_device_secret", null));
        Assert.Equal(HubConnectionState.Connected, Get<ISignalRNotificationsService>().HubConnection!.State);
    }

    /// <summary>
    /// An empty name must show the required-field message and write no station row at all. The
    /// selector takes either validation style, so the test does not depend on which one the form
    /// uses.
    /// </summary>
    [Theory]
    [InlineData("Till 2")]
    [InlineData("")]
    public async Task Station_settings_are_saved_through_their_form_and_a_missing_name_refused(string name)
    {
        var cut = await Page<Pos.Components.Pages.DeviceSettings.Index>("stationsettings", typeof(PosScreenLayout));

        // The change is retried until the form has rendered, since the page loads the station
        // before the Name field exists.
        cut.WaitForAssertion(() => Input(cut, "Name").Change(name), Wait);
        cut.Find("form").Submit();

        if (name == "")
        {
            cut.WaitForAssertion(() => Assert.Contains(Text("RequiredField"), cut.Find(".validation-message, .mud-input-error").TextContent), Wait);
            Assert.Null(Stored<StationSettingsTB>());
            return;
        }
        cut.WaitForAssertion(() => Assert.Contains(Text("DataSaveSuccessfully"), cut.Markup), Wait);
        var station = Stored<StationSettingsTB>()!;
        Assert.Equal((name, await Get<IStationSettingsService>().GetDeviceIdNumber()), (station.Name, station.DeviceId));
    }

    /// <summary>
    /// Only the API key is left empty in the refused case, so the required-field message can come
    /// from that field alone.
    /// </summary>
    [Theory]
    [InlineData("HSN-1", "key-1")]
    [InlineData("HSN-1", "")]
    public async Task Terminal_settings_are_saved_through_their_form_and_a_missing_api_key_refused(string hsn, string apiKey)
    {
        var cut = await Page<Pos.Components.Pages.PosTerminalSettings.Index>("posterminalsettings", typeof(PosScreenLayout));

        cut.WaitForAssertion(() => Input(cut, "HSN").Change(hsn), Wait);
        Input(cut, "ApiKey").Change(apiKey);
        cut.Find("form").Submit();

        var saved = Stored<PosTerminalSettingsTB>();
        if (apiKey == "")
        {
            cut.WaitForAssertion(() => Assert.Contains(Text("RequiredField"), cut.Find(".mud-input-error").TextContent), Wait);
            Assert.Null(saved);
            return;
        }
        Assert.Equal((hsn, apiKey), (saved!.HSN, saved.ApiKey));
    }

    /// <summary>
    /// The printer is saved already linked to the kitchen virtual printer. Whether the edit is
    /// accepted or refused, the stored row must keep that link, and on refusal it must keep the old
    /// name.
    /// </summary>
    [Theory]
    [InlineData("Receipt 2")]
    [InlineData("")]
    public async Task Printer_settings_are_saved_through_their_form_keeping_the_kitchen_printer_and_a_missing_name_refused(string name)
    {
        var kitchen = await Get<IVirtualPrinterService>().GetAsync(PosApiServer.Kitchen);
        await Get<IPrinterSettingsService>().SaveAsync(new PrinterTB { Name = "Receipt", PrinterPath = "NET|127.0.0.1:9100|Receipt", PaperWidth = 3, PaperHeight = 11, VirtualPrinterId = kitchen!.Id, VirtualPrinter = kitchen });
        Get<IDalService>().DBContext.ChangeTracker.Clear(); // read back from the file, as after a restart
        var cut = await Page<Pos.Components.Pages.PrinterSettings.Index>("printersettings", typeof(PosScreenLayout));

        cut.WaitForAssertion(() => Assert.Contains("Kitchen", cut.Find(".mud-table tbody").TextContent), Wait);
        // The row menu opens on this click; its items render afterwards, which is why the next
        // step waits for them.
        cut.Find(".mud-table .mud-menu button").Click();
        cut.WaitForAssertion(() => cut.FindAll(".mud-menu-item").First(i => i.TextContent.Contains(Text("Edit"))).Click(), Wait);
        cut.WaitForAssertion(() => Input(cut, "FriendlyName").Change(name), Wait);
        cut.Find("form").Submit();

        if (name == "")
            cut.WaitForAssertion(() => Assert.Contains(Text("RequiredField"), cut.Find(".mud-input-error").TextContent), Wait);
        else
            cut.WaitForAssertion(() => Assert.Contains(Text("DataSaveSuccessfully"), cut.Markup), Wait);
        // Stored is read twice on purpose, once per field, so each value comes from a separate
        // read of the stored row.
        Assert.Equal((name == "" ? "Receipt" : name, PosApiServer.Kitchen), (Stored<PrinterTB>()!.Name, Stored<PrinterTB>()!.VirtualPrinterId));
    }

    [Theory]
    [InlineData("admin123", true)]
    [InlineData("wrong-password", false)]
    public async Task Sign_in_keeps_the_user_and_starts_again_and_a_wrong_password_is_refused(string password, bool accepted)
    {
        var cut = await Page<Login>("login");

        Input(cut, "UserName").Change("admin@demo.local");
        Input(cut, "Password").Change(password);
        cut.Find("form").Submit();

        if (!accepted)
        {
            cut.WaitForAssertion(() => Assert.Contains("Invalid user name or password", cut.Find(".mud-alert").TextContent), Wait);
            Assert.Null(Stored<UserAuthenticationTB>());
            return;
        }
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", Location), Wait);
        var user = Stored<UserAuthenticationTB>()!;
        Assert.Equal("admin@demo.local", (await Get<IUserService>().Get(user.UserId)).UserName);
        Assert.False(string.IsNullOrEmpty(user.Token));
    }

    [Fact]
    public async Task Sign_out_forgets_the_user_and_starts_again()
    {
        // A stored sign-in is needed first, so that the logout page has something to forget.
        await Get<IUserAuthenticationService>().SaveAsync(new UserAuthenticationTB { UserId = "u-1", Token = "t-1" });

        var cut = await Page<Logout>("logout");

        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", Location), Wait);
        Assert.Null(Stored<UserAuthenticationTB>());
    }

    /// <summary>
    /// Creating the app alone must not open the hub connection; only StartUpReady does.
    /// </summary>
    [Fact]
    public void The_app_connects_to_the_server_hub_when_the_start_is_ready()
    {
        using var app = ActivatorUtilities.CreateInstance<Pos.App>(Services);
        var hub = Get<ISignalRNotificationsService>();
        Assert.Null(hub.HubConnection);

        Get<INotificationService>().StartUpReady();

        // The connection is made away from the test thread, so the state is polled until Connected
        // or until Wait runs out.
        Assert.True(SpinWait.SpinUntil(() => hub.HubConnection?.State == HubConnectionState.Connected, Wait));
    }
}
