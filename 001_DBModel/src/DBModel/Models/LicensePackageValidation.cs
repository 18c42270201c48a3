/*
 * Holds a license payload together with its accompanying signature string.
 */
namespace DBModel.Models
{
    public class LicensePackageValidation
    {
        public LicensePayload Payload { get; set; }
        public string Signature { get; set; }
    }
}
