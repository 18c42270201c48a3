/*
 * Joins a promotion to one product by required ids, each paired with a virtual navigation property
 * for the related row.
 */
using DBModel.Attributes;
using System;

namespace DBModel
{
    public class ProductPromotionItemTB : SystemId
    {
        public ProductPromotionItemTB()
        {
        }
        public Guid ProductPromotionId { get; set; }

        public virtual ProductPromotionTB ProductPromotion { get; set; }  
        public Guid ProductId { get; set; }

        public virtual ProductTB Product { get; set; } 
    } 
}
