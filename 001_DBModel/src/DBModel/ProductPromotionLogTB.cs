using DBModel.Attributes;
using DBModel.Enums;
using System;

namespace DBModel
{
    /// <summary>
    /// Records one use of a promotion; CustomerId or SessionId tells who applied it.
    /// </summary>
    public class ProductPromotionLogTB : SystemId
    {
        public ProductPromotionLogTB()
        {
        }
        public Guid ProductPromotionId { get; set; }
        public virtual ProductPromotionTB ProductPromotion { get; set; }
        /// <summary>
        /// Customer Id for login user.
        /// </summary>
        public Guid? CustomerId { get; set; }
        /// <summary>
        /// Cart Id for guest user.
        /// </summary>
        public Guid? SessionId { get; set; }
        /// <summary>
        /// Personal Discount (apply to only same customer id and session id).
        /// </summary>
        public string CustomerEmail { get; set; }  
        public Guid? OrderId { get; set; }
        public virtual OrderTB Order { get; set; }
        /// <summary>
        /// Defaults to the UTC time at which the object is created.
        /// </summary>
        public DateTime AppliedDate { get; set; } = DateTime.UtcNow;
        public PromotionLogStatus Status { get; set; }
    } 
}
