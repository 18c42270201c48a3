using Microsoft.Extensions.DependencyInjection;
using Pos.Services;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.Services;

public class EnrollmentTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    [Theory]
    [InlineData("", "EmptyActivationCode")]
    [InlineData("DEM0", "InvalidActivationCode")]   // the unknown code: StartTests
    public async Task An_empty_or_malformed_code_is_refused_with_its_message(string code, string message)
    {
        using var db = new LocalDb();
        var stations = new StationSettingsService(db.Open());

        // The code is refused before any station row is written.
        var outcome = await new EnrollmentService(stations).EnrollAsync(code);

        Assert.Equal((false, message), (outcome.Success, outcome.Message));
        // A refused code leaves the local station table empty.
        Assert.Null(await stations.GetFirstAsync());
    }

    [Fact]
    public async Task Device_registration_is_refused_by_the_licence_server_and_reported()
    {
        using var db = new LocalDb();
        var services = new ServiceCollection().AddPos(server.Url, db).BuildServiceProvider();
        // TrySetResult because the timed service may report the same refusal again before it is
        // disposed.
        var invalid = new TaskCompletionSource<Guid>();
        services.GetRequiredService<INotificationService>().OnStationRegistrationInvalid += id => invalid.TrySetResult(id);
        var registration = services.GetRequiredService<ITimedHostedService>();

        await registration.StartAsync();
        // Bounded wait, so a registration that never reports fails the test instead of hanging it.
        var deviceId = await invalid.Task.WaitAsync(TimeSpan.FromSeconds(10));
        // Stops the timed service before the asserts, so it cannot run again against a disposed
        // db.
        registration.Dispose();

        // The reported id is the station's own device id, which is kept as a string.
        Assert.Equal(await services.GetRequiredService<IStationSettingsService>().GetDeviceIdNumber(), deviceId.ToString());
    }
}
