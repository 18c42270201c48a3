using DBModel.Models;

namespace DBModel
{
    /// <summary>
    /// One-time code sent to a customer to confirm the phone number
    /// </summary>
    public class ConfirmationCodeDTO
    {
        public PersonBase Person { get; set; }
        public ContactBase Contact { get; set; }
        public string OtpCode { get; set; }
    }
}
