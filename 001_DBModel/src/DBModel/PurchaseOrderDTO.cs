/*
 * Purchase order to one supplier, holding its item lines, status, amounts, tax to apply,
 * instructions and whether the inventory was updated.
 */
using DBModel.Enums;

namespace DBModel
{
    public class PurchaseOrderDTO : SystemId
    {
        public PurchaseOrderDTO()
        {
        }
        public String OrderNumber { get; set; }
        public DateTime? OrderDate { get; set; }
        public PurchaseOrderStatus Status { get; set; }
        public virtual List<PurchaseOrderItemTB> Items { get; set; }
        public Guid? SupplierId { get; set; }
        public String SupplierName { get; set; }
        public decimal TaxestToApplied { get; set; }
        public decimal SubtotalAmt { get; set; }
        public decimal DiscountAmt { get; set; }
        public decimal TaxesAmt { get; set; }
        public decimal TotalAmt { get; set; }
        /// <summary>
        /// Always derived from Items: three lines give 3 and a null list gives 0. The empty setter
        /// accepts an assigned value, for example from deserialization, and drops it.
        /// </summary>
        public int TotalItems
        {
            get => Items?.Count ?? 0;
            set { }
        }
        public bool InventoryUpdated { get; set; }
        public String Instructions { get; set; }
    }
}
