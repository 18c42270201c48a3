/*
 * Record of a promotion used for an optional customer, session or order, with a status;
 * AppliedDate defaults to the UTC time of construction.
 */
using DBModel.Enums;

namespace DBModel
{
    public class ProductPromotionLogDTO : SystemId
    {
        public ProductPromotionLogDTO()
        {
        }
        public Guid ProductPromotionId { get; set; }
        public Guid? CustomerId { get; set; }
        public Guid? SessionId { get; set; }
        public string CustomerEmail { get; set; }
        public Guid? OrderId { get; set; }
        public DateTime AppliedDate { get; set; } = DateTime.UtcNow;
        public PromotionLogStatus Status { get; set; }
    }
}
