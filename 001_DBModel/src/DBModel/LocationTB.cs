/*
 * Stored business location with contact, address, time zone, tax percent, and switches that turn
 * off pickup or delivery.
 */
using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class LocationTB : SystemId
    {
        public LocationTB()
        {
        }
        public String Name { get; set; }
        public ContactBase Contact { get; set; } = new ContactBase();
        public AddressBase Address { get; set; } = new AddressBase();
        /// <summary>
        /// Time zone id (Windows or IANA) of the location
        /// </summary>
        public String TimeZoneId { get; set; }
        public decimal TaxPercent { get; set; }
        public bool DisabledPickUp { get; set; }
        public bool DisabledDelivery { get; set; }
        /// <summary>
        /// DateTimeInfo has no column and no initializer, so it is null after loading until other
        /// code fills it.
        /// </summary>
        [NotMapped]
        public DateTimeInfo DateTimeInfo { get; set; }
    }
}
