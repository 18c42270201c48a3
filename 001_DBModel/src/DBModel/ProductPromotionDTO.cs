/*
 * Promotion definition: trigger, schedule, minimum order amount, buy and reward quantities, reward
 * as free or discounted, and the products it covers. IsValid decides whether it applies right now.
 */
using DBModel.Enums;
using DBModel.Models;

namespace DBModel
{
    public class ProductPromotionDTO : SystemId
    {
        public ProductPromotionDTO()
        {
        }
        public String Name { get; set; }
        public String Description { get; set; }
        public PromotionTrigger Trigger { get; set; }
        public DateTimeInfo DateTimeInfo { get; set; } = new DateTimeInfo();
        public decimal MinOrderAmount { get; set; }
        public bool AllowReinsertion { get; set; }
        public decimal BuyQty { get; set; } = 1;
        public decimal RewardQty { get; set; } = 1;
        public bool RewardIsFree { get; set; } = true;
        public decimal RewardDiscountPercent { get; set; }
        public virtual List<ProductPromotionItemDTO> Items { get; set; } = new List<ProductPromotionItemDTO>();
        public AttachmentTB Attachment { get; set; } = new AttachmentTB();

        /// <summary>
        /// Whether the promotion applies now to an order of that amount: active, within its dates
        /// and, when triggered by a minimum order amount, reaching it.
        /// </summary>
        public bool IsValid(decimal orderAmount)
        {
            if (Deleted || Disabled)
                return false;

            // Compares against local time, so StartDate and EndDate must be local too. A null
            // DateTimeInfo or a null date skips that bound, because a lifted comparison with null
            // is false.
            var now = DateTime.Now;
            if (DateTimeInfo?.StartDate > now || DateTimeInfo?.EndDate < now)
                return false;

            // Only the MinOrderAmount trigger looks at orderAmount. Ex: with a minimum of 20, an
            // order of 19.99 fails and an order of 20 passes.
            return Trigger != PromotionTrigger.MinOrderAmount || orderAmount >= MinOrderAmount;
        }
    }
}
