/*
 * One SMS recipient; countryCode is "1" unless it is set otherwise.
 */
namespace DBModel.Models
{
    public class RecipientSms
    {
        public string phoneNumber { get; set; }
        public string countryCode { get; set; } = "1";
        public string name { get; set; }
    }
}
