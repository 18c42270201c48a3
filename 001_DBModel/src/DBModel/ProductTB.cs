/*
 * Defines a sellable product: its category, type, identifiers, cost, price and stock on hand, with
 * sub-products, modifier groups and attribute options linked through join entities. Attachment,
 * schedule, time-based prices and module prices are marked NotMapped, so they are not columns of
 * this table. Display colors, the preparation flag and the sub-product limit get defaults on
 * creation.
 */
using DBModel.Attributes;
using DBModel.Enums;
using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class ProductTB : SystemId
    {
        public ProductTB()
        {
            // Same values as the property initializers: one sub-product allowed, white background,
            // black text and border, preparation required.
            this.MaxSubProducts = 1;
            this.BgColor       = "#FFFFFF";
            this.TxColor       = "#000000";
            this.BdColor       = "#000000";
            this.RequiresPreparation = true;
		}
		public Guid CategoryId { get; set; }

		public virtual CategoryTB Category { get; set; }
        public ProductType ProductType { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public String Upc { get; set; }
        public String Sku { get; set; }

        public decimal UnitCost { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// A decimal, so stock can hold fractional quantities.
        /// </summary>
        public decimal OnHand { get; set; }
        public bool TaxExcept { get; set; }  
        
		public virtual List<SubProductTB> SubProducts { get; set; } 
		[NotMapped]
		public virtual List<SubProductSelectedDTO> SelectedSubProducts { get; set; } 
        public virtual List<ProductModifiersGroupTB> ModifiersGroups { get; set; }
        [NotMapped]
        public AttachmentTB Attachment { get; set; } = new AttachmentTB();   
        [NotMapped]
        public DateTimeInfo DateTimeInfo { get; set; }   
        /// <summary>
        /// Starts as an empty list, unlike DateTimeInfo and ModulePrices, which stay null until
        /// assigned.
        /// </summary>
        [NotMapped]
		public List<DBModel.Models.DateTimePriceInfo> DateTimePriceInfo { get; set; } = new List<DateTimePriceInfo>();      
        [NotMapped]
        public List<ModulePriceInfo> ModulePrices { get; set; }
        public int MaxSubProducts { get; set; } = 1;
        /// <summary>
        /// Each color string is capped at 250 characters by the StringLength attribute.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(250)]
        public string BgColor { get; set; } = "#FFFFFF";

        [System.ComponentModel.DataAnnotations.StringLength(250)]
        public string TxColor { get; set; } = "#000000";

        [System.ComponentModel.DataAnnotations.StringLength(250)]
        public string BdColor { get; set; } = "#000000";

		public bool RequiresPreparation { get; set; } = true;
		/// <summary>
		/// Use to populate the field to print orders and label with a personalized term instead of "Product Name"
		/// Ex: Order For || Curbspot || Tab || Cocha
		/// </summary>
		public String LabelName { get; set; } 
        /// <summary>
        /// When must decrease product stock 
        /// </summary>
        public SaleProductByType SaleProductBy { get; set; }
        /// <summary>
        /// Attribute Options that relates to the ItemAttributes
        /// </summary>
        public virtual List<ProductAttributeOptionTB> AttributesOptions { get; set; } 
        /// <summary>
        /// Optional; null leaves the product with no virtual printer assigned.
        /// </summary>
        public Guid? VirtualPrinterId { get; set; }
    } 
}
