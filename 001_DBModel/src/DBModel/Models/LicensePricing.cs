using DBModel.Enums;

namespace DBModel.Models
{
    /// <summary>
    /// Server-side pricing calculator for license modules.
    /// Formula: Price = Price + (ExtraStations × ExtraStationPrice)
    /// </summary>
    public static class LicensePricing
    {
        /// <summary>
        /// Computes the total price for a license module based on time type and extra stations count.
        /// Each additional station adds the extra station price.
        /// </summary>
        public static decimal Compute(LicenseModuleTB plan, LicenseTimeType timeType, int extraStations)
        {
            // Returns 0 when the plan, its price list or a matching time type is missing. If
            // several entries match, the first one wins.
            var priceDetails = plan?.LPriceBaseTime?.FirstOrDefault(x => x.TimeType == timeType);
            if (priceDetails == null) return 0m;

            // Negative counts count as zero. For example, Price 100, ExtraStationPrice 15 and 3
            // stations give 145.
            var clampedExtra = Math.Max(0, extraStations);
            var total = (priceDetails.Price) + (clampedExtra * priceDetails.ExtraStationPrice);
            return total;
        }
    }
}
