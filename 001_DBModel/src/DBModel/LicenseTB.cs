/*
 * Stored license record for an optional client: its key, time type, count of extra stations,
 * optional expiry date, status and signature.
 */
using DBModel.Enums;

namespace DBModel
{
    public class LicenseTB : SystemId
    {
        public LicenseTB()
        {
        }
        public Guid? ClientId { get; set; }
        public String LicKey { get; set; }
        public LicenseTimeType SelectedTimeType { get; set; }
        public int ExtraStationsAmt { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public LicenseStatus LicenseStatus { get; set; }
        public String Signature { get; set; }
    }
}
