using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class CustomerTB : SystemId
    {
        public CustomerTB()
        {
        }
        public String UserName { get; set; }
        public String BusinessName { get; set; }
        public PersonBase Person { get; set; } = new PersonBase();
        public ContactBase Contact { get; set; } = new ContactBase();
        public AddressBase Address { get; set; } = new AddressBase();
        public decimal CreditAmount { get; set; }
        public decimal AmountDue { get; set; }
        [NotMapped]
        public decimal AmountAvailable
        {
            get => CreditAmount - AmountDue;
            set { }//To avoid JSON exception for writing only property when do not inform value
        }
        public decimal DiscountPercent { get; set; }
        /// <summary>
        /// Delivery address beyond the business delivery area (distance in miles)
        /// </summary>
        public bool DeliveryOutSideArea { get; set; }
        public decimal Distance { get; set; }
    }
}
