using DBModel.Attributes;
using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class SubProductTB : SystemId
    {
        public SubProductTB()
        {
            // Quantity starts at 1 from both the constructor and the initializer.
            Qty = 1;
        }
        public int Qty { get; set; } = 1;

        public Guid? ParentProductId { get; set; }
		public virtual ProductTB ParentProduct { get; set; } 
        public Guid? MenuId { get; set; }

		public virtual MenuTB Menu { get; set; } 
        /// <summary>
        /// SubProductId is required, while the parent and menu links are optional.
        /// </summary>
        public Guid SubProductId { get; set; }
        public virtual ProductTB SubProduct { get; set; } 
        /// <summary>
        /// When sub product changes from parent product price change as well from the same initial price previous value
        /// </summary>
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// Not mapped, so module prices are not stored with this row.
        /// </summary>
        [NotMapped] 
        public List<ModulePriceInfo> ModulePrices { get; set; } 
        /// <summary>
        /// Individual note for that product instance (e.g., “extra mayo”)
        /// </summary>
        public string? SpecialInstructions { get; set; }
        public decimal SubtotalAmt { get; set; }
	} 
}
