/*
 * Holds the parts of a postal address as strings, with Country defaulting to "US", and derives one
 * unstored display line from them.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel.Models
{
    public class AddressBase
    {
        public AddressBase()
        {
		}
		public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string Address { get; set; }

        public string Lat { get; set; }

        public string Long { get; set; }

        public string Country { get; set; } = "US";

        [NotMapped]
        public string FullAddress
        {
            get
            {
                // Blank or whitespace parts are skipped, so Address "1 Main", City "Austin" and
                // the rest empty give "1 Main, Austin, US".
                var fullAddress = new[] { Address, City, State, ZipCode, Country }
                    .Where(s => !string.IsNullOrWhiteSpace(s));
                return string.Join(", ", fullAddress);
            }
			set { }//To avoid JSON exception for writing only property when do not inform value
		}
    }
}
