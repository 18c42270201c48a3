using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class PurchaseOrderItemTB : SystemId
    {
        public PurchaseOrderItemTB()
        {
            // New lines default to quantity 1; the decimal type allows partial units.
            this.Qty = 1;
		}
		public Guid PurchaseOrderId { get; set; }

        public virtual PurchaseOrderTB PurchaseOrder { get; set; }  
        public Guid? ProductId { get; set; }

        /// <summary>
        /// Not mapped; only ProductId is stored.
        /// </summary>
        [NotMapped]
        public virtual ProductTB Product { get; set; } 
        public decimal Qty { get; set; }
        public decimal UnitCost { get; set; }
        /// <summary>
        /// How recive or any other information from the supplier for item
        /// </summary>
        public String Instructions { get; set; } 
    } 
}
