/*
 * Price row for one license time type, defaulting to Trial, with a tax percent and base and final
 * prices for the license and each extra station.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class LicensePriceBaseTime
    {
        public LicenseTimeType TimeType{ get; set; }= LicenseTimeType.Trial;
        public decimal TaxPercent { get; set; } 
        public decimal BasePrice { get; set; }
        public decimal Price { get; set; } 
        public decimal ExtraStationBasePrice { get; set; }
        public decimal ExtraStationPrice { get; set; } 
        
    }
}
