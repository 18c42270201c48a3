/*
 * Sub product line under a parent product or menu, with quantity, unit price, per-module prices,
 * instructions and subtotal.
 */
using DBModel.Models;

namespace DBModel
{
    public class SubProductDTO : SystemId
    {
        public SubProductDTO()
        {
            Qty = 1;
        }
        /// <summary>
        /// The initializer and the constructor both set this, so a new instance has Qty 1.
        /// </summary>
        public int Qty { get; set; } = 1;
        public Guid? ParentProductId { get; set; }
        public Guid? MenuId { get; set; }
        public Guid SubProductId { get; set; }
        public virtual ProductDTO SubProduct { get; set; }
        public decimal UnitPrice { get; set; }
        public List<ModulePriceInfo>? ModulePrices { get; set; }
        public string? SpecialInstructions { get; set; }
        public decimal SubtotalAmt { get; set; }
    }
}
