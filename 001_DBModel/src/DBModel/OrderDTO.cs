/*
 * Carries a full order between layers: location, customer, items, delivery details, fee and
 * discount parts, totals, payments and staff. The count and preparation-time properties are
 * computed from Items on every read and ignore any value written to them, so they still appear in
 * JSON without breaking deserialization. KdsTotalItems asks KdsVisibilityRules which lines the
 * kitchen shows for this order type. GetPaymentsType builds a payment summary from LPayments
 * through EnumExtensions.GetDescription.
 */
using DBModel.Enums;
using DBModel.Extensions;
using DBModel.Helper;
using DBModel.Models;

namespace DBModel
{
    public class OrderDTO : SystemId
    {
        public OrderDTO()
        {
            // An order starts with one guest unless GuestAmt is set afterwards.
            this.GuestAmt = 1;
        }
        public String OrderNumber { get; set; }
        public String IdentifierName { get; set; }
        public Guid? MainOrderId { get; set; }
        public Guid? LocationId { get; set; }
        public virtual LocationDTO Location { get; set; }
        public OrderType OrderType { get; set; }
        public OrderStatus Status { get; set; }
        public virtual List<OrderItemDTO> Items { get; set; } = new List<OrderItemDTO>();
        public Guid? CustomerId { get; set; }
        public virtual CustomerDTO Customer { get; set; }
        public PersonBase DeliveryPerson { get; set; } = new PersonBase();
        public ContactBase DeliveryContact { get; set; } = new ContactBase();
        public AddressBase DeliveryAddress { get; set; } = new AddressBase();
        public decimal SurchargePercent { get; set; }
        public decimal TaxestToApplied { get; set; }
        public decimal ConvenienceFeePercent { get; set; }
        public decimal ConvenienceFeeAmount { get; set; }
        public decimal NetworkFeePercent { get; set; }
        public decimal NetworkFeeAmount { get; set; }
        public decimal CashDiscountPercent { get; set; }
        public decimal CashDiscountAmount { get; set; }
        public decimal CouponDiscountPercent { get; set; }
        public decimal CouponDiscountAmount { get; set; }
        public decimal CustomerDiscountPercent { get; set; }
        public decimal CustomerDiscountAmount { get; set; }
        public String CouponDiscountCode { get; set; }
        public decimal SubtotalAmt { get; set; }
        public decimal DiscountAmt { get; set; }
        public decimal TaxesAmt { get; set; }
        public decimal DeliveryAmt { get; set; }
        public decimal SurchargeAmt { get; set; }
        public decimal TotalAmt { get; set; }
        public decimal AmountPaid { get; set; }
        public decimal AmountDue { get; set; }
        public DateTime? ReceivedDateTimeUtC { get; set; }
        public DateTime? StartPreparationTimeUtC { get; set; }
        public DateTime? ReadyForPickupTimeUtC { get; set; }
        public DateTime? DesiredDateTimeUtC { get; set; }
        public bool ReceivedAndPrinter { get; set; }
        public OrderDeliveryModel UberModel { get; set; }
        public OrderPaymentModel PaymentModel { get; set; }
        /// <summary>
        /// GetPaymentsType reads these payments, but it never writes the separate PaymentsType
        /// string.
        /// </summary>
        public List<OrderPaymentModel> LPayments { get; set; }
        /// <summary>
        /// Payment Type concatenated by ';'
        /// Ex: Cash;Card
        /// </summary>
        public String PaymentsType { get; set; }
        public int TotalItems
        {
            // Counts every line, including deleted or voided ones; a null Items list gives 0.
            get => Items?.Count ?? 0;
            set { }//To avoid JSON exception for writing only property when do not inform value
        }
        public int KdsTotalItems
        {
            // Counts only the lines that KdsVisibilityRules accepts, so a Retail order always
            // gives 0. Ex: three Done lines and one deleted line, all of products that need
            // preparation, give 3.
            get => Items?.Count(i => KdsVisibilityRules.IsVisible(this.OrderType, i)) ?? 0;
            set { }//To avoid JSON exception for writing only property when do not inform value
        }
        public int PreparationTime
        {
            // Sums the PreparationTime of each line's product, counting deleted lines too; a line
            // with no product or DateTimeInfo adds 0. The 20 applies only when Items is null, so
            // an empty list gives 0. Ex: lines of 5 and 10 give 15.
            get => Items?.Sum(x => x.Product?.DateTimeInfo?.PreparationTime ?? 0) ?? 20;
            set { }//To avoid JSON exception for writing only property when do not inform value
        }
        public string PreparerUserId { get; set; }
        public PersonBase PreparerPerson { get; set; }
        public OrderSpecificationsModel OrderSpecificationsModel { get; set; }
        public String BillingZipCode { get; set; }
        public String LabelName { get; set; }
        public String OrderNote { get; set; }
        public bool InventoryUpdated { get; set; }
        public Guid? StationId { get; set; }
        public LicenseModuleType? ModuleType { get; set; }
        public Guid? SectionTableId { get; set; }
        public int GuestAmt { get; set; }
        public String ServerId { get; set; }
        public virtual PersonBase Server { get; set; }
        public String CashierId { get; set; }
        public virtual PersonBase Cashier { get; set; }
        public string CancelReason { get; set; }

        /// <summary>
        /// Payment types of the order payments concatenated by ';' (Ex: Cash;Credit Card)
        /// </summary>
        public string GetPaymentsType()
        {
            // Maps each payment to the description of its method, drops repeats in first-seen
            // order, and joins them with ';'. A null LPayments gives an empty string. Ex: methods
            // described as Cash, Card, Cash give Cash;Card.
            return string.Join(";", LPayments?.Select(x => x.PaymentMethodType.GetDescription()).Distinct() ?? []);
        }
    }
}
