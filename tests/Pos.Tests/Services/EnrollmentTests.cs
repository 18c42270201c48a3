using Pos.Services;
using Xunit;

namespace Pos.Tests.Services;

public class EnrollmentTests
{
    [Theory]
    [InlineData("", "EmptyActivationCode")]
    [InlineData("   ", "EmptyActivationCode")]
    [InlineData("DEM0", "InvalidActivationCode")]
    [InlineData("DEM0011", "InvalidActivationCode")]
    public async Task An_empty_or_malformed_code_is_refused_with_its_message(string code, string message)
    {
        using var db = new LocalDb();
        var stations = new StationSettingsService(db.Open());

        var outcome = await new EnrollmentService(stations).EnrollAsync(code);

        Assert.Equal((false, message), (outcome.Success, outcome.Message));
        Assert.Null(await stations.GetFirstAsync());
    }
}
