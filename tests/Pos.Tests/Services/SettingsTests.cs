using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Pos.Services;
using Xunit;

namespace Pos.Tests.Services;

public class SettingsTests
{
    [Fact]
    public async Task Station_and_terminal_settings_are_saved_and_read_back_after_a_restart()
    {
        using var db = new LocalDb();
        var stations = new StationSettingsService(db.Open());
        // The device id exists before any station row is saved.
        var deviceId = await stations.GetDeviceIdNumber();
        var saved = await stations.SaveAsync(new StationSettingsTB
        {
            Name = "Front", DeviceId = deviceId, ApiUrl = "http://127.0.0.1:5080", ModuleType = LicenseModuleType.KDS,
            OrderTypes = [OrderType.DineIn, OrderType.TakeOut], ScreenOrientation = ScreenOrientationMode.Landscape, DisableCheck = true
        });
        saved.Name = "Counter";
        // Saving the returned row again updates it; GetAllAsync below still finds a single row.
        await stations.SaveAsync(saved);
        await new PosTerminalSettingsService(db.Open()).SaveAsync(new PosTerminalSettingsTB { HSN = "C032UQ", ApiKey = "key" });

        // New services on fresh connections stand in for an app restart.
        var station = await new StationSettingsService(db.Open()).GetFirstAsync();
        var terminal = await new PosTerminalSettingsService(db.Open()).GetFirstAsync();

        // The device id is unchanged after saving and reopening.
        Assert.Equal(deviceId, await stations.GetDeviceIdNumber());
        Assert.Single(await new StationSettingsService(db.Open()).GetAllAsync());
        Assert.Equal(("Counter", deviceId, "http://127.0.0.1:5080", LicenseModuleType.KDS, ScreenOrientationMode.Landscape, true),
            (station.Name, station.DeviceId, station.ApiUrl, station.ModuleType, station.ScreenOrientation, station.DisableCheck));
        // The OrderTypes list survives the round trip in the order it was given.
        Assert.Equal([OrderType.DineIn, OrderType.TakeOut], station.OrderTypes);
        Assert.Equal(("C032UQ", "key"), (terminal.HSN, terminal.ApiKey));
    }
}
