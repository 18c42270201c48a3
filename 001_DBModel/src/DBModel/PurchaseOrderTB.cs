using DBModel.Attributes;
using DBModel.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class PurchaseOrderTB : SystemId
    {
        public PurchaseOrderTB()
        {
        }
        public String OrderNumber { get; set; }
        public DateTime? OrderDate { get; set; }
        public PurchaseOrderStatus Status { get; set; } 
        
        public virtual List<PurchaseOrderItemTB> Items { get; set; } 
        public Guid? SupplierId { get; set; }

        public virtual SupplierTB Supplier { get; set; }
        /// <summary>
        /// This attribute applies to SupplierName below, despite the blank line.
        /// </summary>
        [NotMapped]

		public String SupplierName
		{
			// Gives an empty string when Supplier is not loaded; the setter ignores input.
			get => Supplier?.CompanyName ?? "";
			set { }//To avoid JSON exception for writing only property when do not inform value
		}
		public decimal TaxestToApplied { get; set; }
        public decimal SubtotalAmt { get; set; }
        public decimal DiscountAmt { get; set; }
        public decimal TaxesAmt { get; set; }
        public decimal TotalAmt { get; set; }  

        [NotMapped]
        public int TotalItems
        {
            // A null Items list counts as 0; the empty setter keeps deserialization from failing.
            get => Items?.Count ?? 0;
            set { }
        }
        /// <summary>
        /// Use to know when items inventory was increased already
        /// </summary>
		public bool InventoryUpdated { get; set; }
        public String Instructions { get; set; }
    } 
}
