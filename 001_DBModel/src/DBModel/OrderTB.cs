using DBModel.Attributes;
using DBModel.Enums;
using DBModel.Helper;
using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    /// <summary>
    /// Order header; the totals and fee amounts are stored values and are not computed here.
    /// </summary>
    public class OrderTB : SystemId
    {
        public OrderTB()
        {
            // New orders count one guest rather than zero.
            this.GuestAmt = 1;
		}
		public String OrderNumber { get; set; }
        public String IdentifierName { get; set; }
        public Guid? MainOrderId { get; set; }
        public Guid? LocationId { get; set; }

        public virtual LocationTB Location { get; set; }
        public OrderType OrderType { get; set; } 
        public OrderStatus Status { get; set; } 
        public virtual List<OrderItemTB> Items { get; set; } 
        public Guid? CustomerId { get; set; }
        /// <summary>
        /// Not mapped, so EF neither loads nor saves it with the order; CustomerId holds the link.
        /// </summary>
        [NotMapped]
        public virtual CustomerTB Customer { get; set; }  
        /// <summary>
        /// The delivery parts are pre-created so their fields can be set without null checks.
        /// </summary>
        public PersonBase DeliveryPerson { get; set; } = new PersonBase();   
        public ContactBase DeliveryContact { get; set; } = new ContactBase();   
        public AddressBase DeliveryAddress { get; set; } = new AddressBase();   
        /// <summary>
        /// Each percent and its matching amount are stored side by side; this class never derives
        /// one from the other.
        /// </summary>
        public decimal SurchargePercent	     { get; set; }   
        public decimal TaxestToApplied	     { get; set; }   
        public decimal ConvenienceFeePercent { get; set; }   
        public decimal ConvenienceFeeAmount  { get; set; }   
        public decimal NetworkFeePercent     { get; set; }   
        public decimal NetworkFeeAmount      { get; set; }   
        public decimal CashDiscountPercent   { get; set; }   
        public decimal CashDiscountAmount    { get; set; }   
        public decimal CouponDiscountPercent { get; set; }   
        public decimal CouponDiscountAmount  { get; set; }
        public decimal CustomerDiscountPercent { get; set; }
        public decimal CustomerDiscountAmount  { get; set; }
        public String CouponDiscountCode { get; set; }
        public decimal SubtotalAmt           { get; set; }
        public decimal DiscountAmt           { get; set; }
        public decimal TaxesAmt              { get; set; }
        public decimal DeliveryAmt           { get; set; }
        public decimal SurchargeAmt          { get; set; }
        public decimal TotalAmt              { get; set; }
        public decimal AmountPaid            { get; set; }
        public decimal AmountDue             { get; set; }
        public DateTime? ReceivedDateTimeUtC     { get; set; }
        public DateTime? StartPreparationTimeUtC { get; set; }
        public DateTime? ReadyForPickupTimeUtC   { get; set; } 
        public DateTime? DesiredDateTimeUtC      { get; set; }

        //Wheter order has been received and printer or still waiting to be print and received
        //If false order will appear in Received screen in the POS
        //False means that PrintOrderAndReceive was not executed Or was executed by the store employee manually  
        public bool ReceivedAndPrinter { get; set; }
        [NotMapped]
        public OrderDeliveryModel UberModel { get; set; }  
        [NotMapped]
		public OrderPaymentModel PaymentModel { get; set; } 
        [NotMapped]
        public List<OrderPaymentModel> LPayments { get; set; } 
        /// <summary>
        /// Payment Type concatenated by ';'
        /// Ex: Cash;Card
        /// </summary>
        public String PaymentsType { get; set; }
        [NotMapped]
        public int TotalItems
        {
            // A null Items list counts as 0.
            get => Items?.Count ?? 0;
            set { }//To avoid JSON exception for writing only property when do not inform value
        }
        [NotMapped]
		public int KdsTotalItems
		{
			// Counts only items that KdsVisibilityRules shows for this order type; a null Items
			// list gives 0.
			get => Items?.Count(i => KdsVisibilityRules.IsVisible(this.OrderType, i)) ?? 0;
			set { }//To avoid JSON exception for writing only property when do not inform value
		}

		[NotMapped]
        public int PreparationTime
        {
            // Sums the per-item times, with missing product info counting as 0. Items of 10 and 5
            // give 15. A null Items list gives 20, but an empty list gives 0.
            get => Items?.Sum(x => x.Product?.DateTimeInfo?.PreparationTime ?? 0) ?? 20;
            set { }//To avoid JSON exception for writing only property when do not inform value
        }
        /// <summary>
        /// Only the user id is stored; PreparerPerson is not mapped.
        /// </summary>
        public string PreparerUserId { get; set; }   
        [NotMapped]
        public DBModel.Models.PersonBase PreparerPerson { get; set; }   
        [NotMapped]
        public OrderSpecificationsModel OrderSpecificationsModel { get; set; }
        public String BillingZipCode { get; set; }
        /// <summary>
        /// Use to populate the field to print orders and label with a personalized term instead of "Customer Name"
        /// Ex: Order || House Name || Table number || Car ID
        /// </summary>
        public String LabelName { get; set; }
		public String OrderNote { get; set; }
		/// <summary>
		/// Use to know when items inventory was decreased already
		/// </summary>
		public bool InventoryUpdated { get; set; }
		public Guid? StationId { get; set; }
        public LicenseModuleType? ModuleType { get; set; }
        public Guid? SectionTableId { get; set; }
        public int GuestAmt { get; set; }
        /// <summary>
        /// Only the ids are stored; the Server and Cashier persons are not mapped.
        /// </summary>
        public String ServerId { get; set; }
        [NotMapped]
        public virtual PersonBase Server { get; set; }
        public String CashierId { get; set; }
        [NotMapped]
        public virtual PersonBase Cashier { get; set; }
        public string CancelReason { get; set; }
    } 
}
