/*
 * Reduced order shape holding summary fields. Here TotalItems, KdsTotalItems and PreparationTime
 * are plain settable values, unlike the computed ones in OrderDTO.
 */
using DBModel.Enums;
using DBModel.Models;

namespace DBModel
{
    public class OrderDTOMini : SystemId
    {
        public OrderDTOMini()
        {
        }
        public String OrderNumber { get; set; }
        public String IdentifierName { get; set; }
        public virtual LocationDTO Location { get; set; }
        public OrderType OrderType { get; set; }
        public OrderStatus Status { get; set; }
        public virtual CustomerDTO Customer { get; set; }
        public PersonBase DeliveryPerson { get; set; } = new PersonBase();
        public decimal TotalAmt { get; set; }
        public decimal AmountDue { get; set; }
        public DateTime? ReceivedDateTimeUtC { get; set; }
        public DateTime? DesiredDateTimeUtC { get; set; }
        public String PaymentsType { get; set; }
        public int TotalItems { get; set; }
        public int KdsTotalItems { get; set; }
        public int PreparationTime { get; set; }
        public string PreparerUserId { get; set; }
        public PersonBase PreparerPerson { get; set; }
        public OrderSpecificationsModel OrderSpecificationsModel { get; set; }
        public virtual PersonBase Server { get; set; }

        /// <summary>
        /// Time since the order was received (or created): "1h 05m", "12m"
        /// </summary>
        public string GetElapsedText()
        {
            // Measures from ReceivedDateTimeUtC and falls back to the inherited CreatedDate
            // converted to UTC. A start time in the future is clamped to zero, so the text never
            // goes negative.
            var elapsed = DateTime.UtcNow - (ReceivedDateTimeUtC ?? CreatedDate.ToUniversalTime());
            if (elapsed < TimeSpan.Zero)
                elapsed = TimeSpan.Zero;
            // From one hour up, the hours are truncated and the minutes padded to two digits: 25h
            // 3m gives 25h 03m. Below one hour the seconds are dropped: 59m 59s gives 59m.
            return elapsed.TotalHours >= 1
                ? $"{(int)elapsed.TotalHours}h {elapsed.Minutes:00}m"
                : $"{elapsed.Minutes}m";
        }
    }
}
