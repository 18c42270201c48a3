using DBModel.Attributes;

namespace DBModel
{
    public class SupplierProductTB : SystemId
    {
        public SupplierProductTB()
        {
        }

        /// <summary>
        /// The supplier link is optional, but ProductId is required.
        /// </summary>
        public Guid? SupplierId { get; set; }
        public virtual SupplierTB Supplier { get; set; }

        public Guid ProductId { get; set; }
        public virtual ProductTB Product { get; set; } 
        /// <summary>
        /// How price was given
        /// </summary>
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// How send or any other information from the supplier for item
        /// </summary>
        public String Instructions { get; set; }
        /// <summary>
        /// Approximate time in days
        /// 0 is the Same Day 
        /// 1 Day
        /// 2 Days
        /// </summary>
        public int LeadTime { get; set; }
	} 
}
