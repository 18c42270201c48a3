using DBModel.Models;

namespace DBModel
{
    public class BusinessDTO : SystemId
    {
        public BusinessDTO()
        {
        }
        public String Name { get; set; }
        public ContactBase Contact { get; set; } = new ContactBase();
        public AddressBase Address { get; set; } = new AddressBase();
        public decimal TaxPercent { get; set; }
        public decimal NetworkFeePercent { get; set; }
        /// <summary>
        /// Delivery fee: BaseFee + CostPerMile x miles, plus a surcharge over 10, 15 or 25 miles
        /// </summary>
        public decimal BaseFee { get; set; }
        public decimal CostPerMile { get; set; }
        public decimal SurchargeOver10 { get; set; }
        public decimal SurchargeOver15 { get; set; }
        public decimal SurchargeOver25 { get; set; }
        /// <summary>
        /// Minutes to have an ASAP order ready
        /// </summary>
        public int DefaultAssapTime { get; set; }
        /// <summary>
        /// Minutes from now after which an order for later is shown apart
        /// </summary>
        public int DefaultGapLatterTime { get; set; }
    }
}
