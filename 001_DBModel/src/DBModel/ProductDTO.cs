/*
 * Transfer shape of a product: catalog data, pricing, stock, sub products, modifier groups,
 * schedule and display colors. CalculatePrice is worked out from UnitPrice and SubProducts on
 * every read. RequiresPreparation defaults to true, which KdsVisibilityRules also assumes when a
 * line has no product loaded.
 */
using DBModel.Enums;
using DBModel.Models;

namespace DBModel
{
    public class ProductDTO : SystemId
    {
        public ProductDTO()
        {
            this.MaxSubProducts = 1;
            this.BgColor = "#FFFFFF";
            this.TxColor = "#000000";
            this.BdColor = "#000000";
            this.RequiresPreparation = true;
        }
        public Guid CategoryId { get; set; }
        public virtual CategoryDTO Category { get; set; }
        public ProductType ProductType { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public String Upc { get; set; }
        public String Sku { get; set; }
        public decimal UnitCost { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// Unit price plus the price of its sub products
        /// </summary>
        public decimal CalculatePrice
        {
            // Adds each sub product's UnitPrice times its Qty to the product's own price;
            // SelectedSubProducts are not counted, and a null SubProducts list adds 0. Ex: price 8
            // with two sub products of 1.50 at Qty 2 gives 8 + 3 + 3 = 14.
            get => UnitPrice + (SubProducts?.Sum(x => x.UnitPrice * x.Qty) ?? 0);
            set { }//To avoid JSON exception for writing only property when do not inform value
        }
        public decimal OnHand { get; set; }
        public bool TaxExcept { get; set; }
        public virtual List<SubProductDTO> SubProducts { get; set; }
        public virtual List<SubProductSelectedDTO> SelectedSubProducts { get; set; }
        public virtual List<ProductModifiersGroupDTO> ModifiersGroups { get; set; }
        public AttachmentTB Attachment { get; set; } = new AttachmentTB();
        public DateTimeInfo DateTimeInfo { get; set; }
        public List<DateTimePriceInfo> DateTimePriceInfo { get; set; } = new List<DateTimePriceInfo>();
        public List<ModulePriceInfo>? ModulePrices { get; set; }
        public int MaxSubProducts { get; set; } = 1;
        public string BgColor { get; set; } = "#FFFFFF";
        public string TxColor { get; set; } = "#000000";
        public string BdColor { get; set; } = "#000000";
        public bool RequiresPreparation { get; set; } = true;
        public String LabelName { get; set; }
        public SaleProductByType SaleProductBy { get; set; }
        public virtual List<ProductAttributeOptionDTO> AttributesOptions { get; set; }
        public Guid? VirtualPrinterId { get; set; }
    }
}
