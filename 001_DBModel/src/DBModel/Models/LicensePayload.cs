/*
 * Carries a license's client, key, time type, extra station count and status, with the expiration
 * date kept as a string.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class LicensePayload
    {
        public string ClientId { get; set; }
        public string LicKey { get; set; }
        public LicenseTimeType SelectedTimeType { get; set; }
        public int ExtraStationsAmt { get; set; }
        public string ExpirationDate { get; set; }
        public LicenseStatus LicenseStatus { get; set; }
    }

}
