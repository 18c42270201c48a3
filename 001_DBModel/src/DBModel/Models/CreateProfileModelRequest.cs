/*
 * A flat request body of string fields: a profile identifier, account, bank routing and expiry
 * values, a merchant id, several option flags, and a contact block of name, address, city, region,
 * country, phone, postal code, company and email. Every field, the flags included, is a string
 * with no default, so an unset field stays null.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class CreateProfileModelRequest
    {
        public string profile { get; set; }
        public string defaultacct { get; set; }
        public string profileupdate { get; set; }
        public string cofpermission { get; set; }
        public string auoptout { get; set; }
        public string accttype { get; set; }
        public string merchid { get; set; }
        public string account { get; set; }
        public string bankaba { get; set; }
        public string expiry { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string region { get; set; }
        public string country { get; set; }
        public string phone { get; set; }
        public string postal { get; set; }
        public string company { get; set; }
        public string email { get; set; }
    }
}
