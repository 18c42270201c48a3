using DBModel;
using DBModel.Enums;
using Xunit;

namespace Pos.Tests.ShareLibraryTests;

using ShareLibrary;

public class LicenseTests
{
    /// <summary>
    /// A fixed UTC instant keeps every stage boundary independent of the test machine's clock and
    /// time zone.
    /// </summary>
    private static readonly DateTime Now = new(2025, 6, 10, 12, 0, 0, DateTimeKind.Utc);

    [Theory]
    [InlineData(24 * 20, null)]                          // far from expiry: no banner
    [InlineData(24 * 15, LicenseExpiryPolicy.NoticeDays)]
    [InlineData(24 * 4, LicenseExpiryPolicy.NoticeDays)]
    [InlineData(24 * 3, LicenseExpiryPolicy.UrgentDays)]
    [InlineData(0, LicenseExpiryPolicy.GraceStage)]      // at expiry: grace begins
    [InlineData(-71, LicenseExpiryPolicy.GraceStage)]
    [InlineData(-72, null)]                              // grace over
    public void Expiry_banner_stage_by_time_left(int hoursLeft, int? stage)
    {
        var expiration = Now.AddHours(hoursLeft);

        Assert.Equal(stage, LicenseExpiryPolicy.StageFor(expiration, Now));
        // Grace runs from expiry itself up to, but not including, 72 hours past it: -71 hours is
        // within grace and -72 is not.
        Assert.Equal(hoursLeft is <= 0 and > -72, LicenseExpiryPolicy.IsWithinGrace(expiration, Now));
        Assert.Equal(hoursLeft <= -72, LicenseExpiryPolicy.IsGraceOver(expiration, Now));
    }

    [Theory]
    [InlineData(3, null, null, true)]      // never notified
    [InlineData(15, 0, 15, false)]         // this stage already shown for this expiry
    [InlineData(3, 0, 15, true)]           // a more urgent stage
    [InlineData(15, 30, 15, true)]         // stamped for another expiry date (renewed)
    [InlineData(null, null, null, false)]  // nothing to show
    public void Expiry_notice_is_shown_once_per_stage(int? stage, int? stampedDaysShift, int? stampedStage, bool notify)
    {
        var expiration = Now.AddDays(10);
        // A null shift means nothing was stamped. A shift of 0 stamps this same expiry date; 30
        // stamps a different one, as after a renewal.
        var stampedFor = stampedDaysShift.HasValue ? expiration.AddDays(stampedDaysShift.Value) : (DateTime?)null;

        Assert.Equal(notify, LicenseExpiryPolicy.ShouldNotify(stage, expiration, stampedFor, stampedStage));
    }

    private static LicenseTB License() => new()
    {
        ClientId = Guid.NewGuid(),
        LicKey = "KEY-1",
        ExpirationDate = Now,
        LicenseStatus = default,
        SelectedTimeType = LicenseTimeType.Monthly,
        ExtraStationsAmt = 1,
        Signature = Convert.ToBase64String(new byte[256]),
    };

    [Fact]
    public void Without_a_key_nothing_is_signed_or_verified()
    {
        var manager = new LicenseManager();

        Assert.Null(manager.SignLicenseData(License()));
        // With no key file, verifying a signed license throws, but an empty signature is rejected
        // with false before any key is needed.
        Assert.Throws<FileNotFoundException>(() => manager.VerifyLicense(License()));
        var unsigned = License();
        unsigned.Signature = "";
        Assert.False(manager.VerifyLicense(unsigned));
    }
}
