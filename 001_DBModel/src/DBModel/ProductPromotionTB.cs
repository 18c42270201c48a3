/*
 * Defines a promotion: its trigger, a minimum order amount, and a buy-and-reward rule over the
 * products listed in Items. The schedule and attachment are marked NotMapped and created with each
 * instance.
 */
using DBModel.Attributes;
using DBModel.Enums;
using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class ProductPromotionTB : SystemId
    {
        public ProductPromotionTB()
        {
        }
        public String Name { get; set; }
        public String Description { get; set; }
        public PromotionTrigger Trigger { get; set; }
        [NotMapped]
        public DateTimeInfo DateTimeInfo { get; set; } = new DateTimeInfo();
        public decimal MinOrderAmount	  { get; set; }	 
        public bool AllowReinsertion          { get; set; }
        /// <summary>
        /// Defaults are buy 1, reward 1, reward free, with a 0 discount percent.
        /// </summary>
        public decimal BuyQty			      { get; set; } = 1;
        public decimal RewardQty		      { get; set; } = 1;
        public bool RewardIsFree		      { get; set; } = true;
        public decimal RewardDiscountPercent  { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new promotion has no products until items are added.
        /// </summary>
        public virtual List<ProductPromotionItemTB> Items { get; set; } = new List<ProductPromotionItemTB>();
		[NotMapped]
		public AttachmentTB Attachment { get; set; } = new AttachmentTB();
	} 
}
