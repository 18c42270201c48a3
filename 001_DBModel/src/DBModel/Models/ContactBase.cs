/*
 * Holds phone, cell phone, email and phone extension as plain strings, with no validation or
 * defaults.
 */
namespace DBModel.Models
{
    public class ContactBase
    {
        public ContactBase()
        {
        }
        public string PhoneNumber { get; set; }

        public string CellPhoneNumber { get; set; }

        public string Email { get; set; }

        public string PhoneExt { get; set; }
    }
}
