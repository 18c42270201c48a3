using System.Net.Http.Json;
using HardwareShared.Updates;
using Microsoft.Maui.Storage;
using Pos.Services;
using Xunit;

namespace Pos.Tests.Services;

/// <summary>
/// Runs against the shared PosApiServer fixture, so the update it saves stays on the server for the
/// rest of the test.
/// </summary>
public class AppUpdateTests(PosApiServer server) : IClassFixture<PosApiServer>
{
    [Fact]
    public async Task A_newer_version_on_the_server_is_offered_and_an_older_one_is_not()
    {
        var http = server.Client();
        var updates = new AppUpdateService(http);
        await updates.CheckNowAsync();
        // A fresh server has nothing to offer: the state stays None and no update is kept.
        Assert.Equal((AppUpdateState.None, null), (updates.State, updates.Available));

        // A version code one below the running app's is never offered.
        await http.PostAsJsonAsync("api/AppUpdate/SaveAsync", new { Code = AppVersion.Code - 1, Display = "0.9" });
        await updates.CheckNowAsync();
        Assert.Null(updates.Available);

        // One above is offered, and the display text and the Mandatory flag come through.
        await http.PostAsJsonAsync("api/AppUpdate/SaveAsync", new { Code = AppVersion.Code + 1, Display = "1.1", Mandatory = true });
        await updates.CheckNowAsync();
        Assert.Equal((AppUpdateState.Idle, "1.1", true), (updates.State, updates.Available?.Display, updates.Available?.Mandatory));

        // No package for it on the server: the fetch fails and says so.
        await updates.DownloadAndInstallAsync();
        // The failed fetch leaves InstallNotCompleted false, because no package was ever saved.
        Assert.Equal((AppUpdateState.Failed, false), (updates.State, updates.InstallNotCompleted));
        Assert.Contains("404", updates.LastError);

        // Its package there: it is downloaded into the app's data folder, and not installed (no installer on this host).
        byte[] package = [1, 2, 3, 4, 5];
        // The server looks up a package by the bare version code as file name, with no extension.
        // CreateDirectory returns the folder if it already exists.
        File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(server.Packages).FullName, $"{AppVersion.Code + 1}"), package);
        await updates.DownloadAndInstallAsync();
        Assert.True(updates.InstallNotCompleted);
        // The download is saved as updates/pos-{code}.pkg, byte for byte as served.
        Assert.Equal(package, File.ReadAllBytes(Path.Combine(FileSystem.AppDataDirectory, "updates", $"pos-{AppVersion.Code + 1}.pkg")));
    }
}
