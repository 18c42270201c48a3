using DBModel.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class OrderItemTB : SystemId
    {
        public OrderItemTB()
        {
            this.Qty = 1;
        }
        public Guid? ProductId { get; set; }
        [NotMapped]
        public virtual ProductTB Product { get; set; }
        public OrderItemStatus Status { get; set; }
        public decimal Qty { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// Price given by the user instead of the product price
        /// </summary>
        public decimal? PriceOverride { get; set; }
        public decimal SubtotalAmtUnit { get; set; }
        public decimal SubtotalAmt { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal DiscountAmt { get; set; }
        public decimal TaxestToApplied { get; set; }
        public decimal TaxesAmt { get; set; }
        public decimal TotalAmt { get; set; }
        public bool IsPromotion { get; set; }
        public bool IsFree { get; set; }
        public Guid? ProductPromotionId { get; set; }
        public LicenseModuleType? ModuleType { get; set; }
        /// <summary>
        /// Item prepared in the kitchen
        /// </summary>
        public bool Ready { get; set; }
        public string? SpecialInstructions { get; set; }
        public Guid? VirtualPrinterId { get; set; }
        /// <summary>
        /// Cart line id, kept when the line is split (promotions)
        /// </summary>
        public Guid currentId { get; set; }
    }
}
