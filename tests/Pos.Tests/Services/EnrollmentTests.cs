using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Pos.Services;
using Pos.Tests.PosApiTests;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.Services;

public class EnrollmentTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    [Fact]
    public async Task An_activation_code_is_resolved_by_the_registry_and_redeemed_and_the_station_saved_with_the_server_url()
    {
        using var db = new LocalDb();
        var stations = new StationSettingsService(db.Open());
        EnrollmentService.RegistryUrl = server.Url;

        var outcome = await new EnrollmentService(stations).EnrollAsync("dem-oo1");

        var station = await new StationSettingsService(db.Open()).GetFirstAsync();
        Assert.Equal((true, server.Url), (outcome.Success, outcome.ApiUrl));
        Assert.Equal((server.Url, "DEM001", await stations.GetDeviceIdNumber()), (station.ApiUrl, station.BusinessCode, station.DeviceId));
        Assert.NotNull(station.LocationId);
        Assert.Equal(ShareLibrary.Helper.DeviceSecret, Preferences.Get("enroll_device_secret", null));
    }

    [Theory]
    [InlineData("", "EmptyActivationCode")]
    [InlineData("   ", "EmptyActivationCode")]
    [InlineData("DEM0", "InvalidActivationCode")]
    [InlineData("DEM0011", "InvalidActivationCode")]
    [InlineData("ZZZ999", "ActivationCodeNotFound")]
    public async Task An_empty_malformed_or_unknown_code_is_refused_with_its_message(string code, string message)
    {
        using var db = new LocalDb();
        var stations = new StationSettingsService(db.Open());
        EnrollmentService.RegistryUrl = server.Url;

        var outcome = await new EnrollmentService(stations).EnrollAsync(code);

        Assert.Equal((false, message), (outcome.Success, outcome.Message));
        Assert.Null(await stations.GetFirstAsync());
    }

    [Fact]
    public async Task Device_registration_is_refused_by_the_licence_server_and_reported()
    {
        using var db = new LocalDb();
        var services = new ServiceCollection().AddPos(server.Url, db).BuildServiceProvider();
        var invalid = new TaskCompletionSource<Guid>();
        services.GetRequiredService<INotificationService>().OnStationRegistrationInvalid += id => invalid.TrySetResult(id);
        var registration = services.GetRequiredService<ITimedHostedService>();

        await registration.StartAsync();
        var deviceId = await invalid.Task.WaitAsync(TimeSpan.FromSeconds(10));
        registration.Dispose();

        Assert.Equal(await services.GetRequiredService<IStationSettingsService>().GetDeviceIdNumber(), deviceId.ToString());
    }
}
