using System.Net.Http.Json;
using HardwareShared.Updates;
using Pos.Services;
using Xunit;

namespace Pos.Tests.Services;

public class AppUpdateTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    [Fact]
    public async Task A_newer_version_on_the_server_is_offered_and_an_older_one_is_not()
    {
        var http = server.Client();
        var updates = new AppUpdateService(http);
        await updates.CheckNowAsync();
        Assert.Equal((AppUpdateState.None, null), (updates.State, updates.Available));

        await http.PostAsJsonAsync("api/AppUpdate/SaveAsync", new { Code = AppVersion.Code - 1, Display = "0.9" });
        await updates.CheckNowAsync();
        Assert.Null(updates.Available);

        await http.PostAsJsonAsync("api/AppUpdate/SaveAsync", new { Code = AppVersion.Code + 1, Display = "1.1", Mandatory = true });
        await updates.CheckNowAsync();
        Assert.Equal((AppUpdateState.Idle, "1.1", true), (updates.State, updates.Available?.Display, updates.Available?.Mandatory));

        // The server replacement holds no package: the fetch fails and says so.
        await updates.DownloadAndInstallAsync();
        Assert.Equal(AppUpdateState.Failed, updates.State);
        Assert.NotNull(updates.LastError);
    }
}
