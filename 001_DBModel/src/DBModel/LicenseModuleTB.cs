using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class LicenseModuleTB : SystemId
    {
        public LicenseModuleTB()
        {
        }
        /// <summary>
        /// NotMapped keeps this list out of the database; it starts empty on every load.
        /// </summary>
        [NotMapped]
        public List<LicensePriceBaseTime> LPriceBaseTime { get; set; } = new List<LicensePriceBaseTime>();
    }
}
