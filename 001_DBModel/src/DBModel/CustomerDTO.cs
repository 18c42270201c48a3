using DBModel.Models;

namespace DBModel
{
    public class CustomerDTO : SystemId
    {
        public CustomerDTO()
        {
        }
        public String UserName { get; set; }
        public String BusinessName { get; set; }
        public PersonBase Person { get; set; } = new PersonBase();
        public ContactBase Contact { get; set; } = new ContactBase();
        public AddressBase Address { get; set; } = new AddressBase();
        /// <summary>
        /// Credit allowed to buy on account
        /// </summary>
        public decimal CreditAmount { get; set; }
        /// <summary>
        /// Amount bought on account and not paid yet
        /// </summary>
        public decimal AmountDue { get; set; }
        /// <summary>
        /// Credit left to buy on account
        /// </summary>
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
