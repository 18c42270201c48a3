/*
 * Describes one price rule whose type goes with one group of fields: a weekday, a date range, an
 * opening-to-closing time window or a quantity, along with a price or a discount.
 */
using DBModel.Enums;
using System;

namespace DBModel.Models
{
    public class DateTimePriceInfo
    {
        public DateTimePriceInfo()
        {
        }
        public DateTimePriceType DateTimePriceType { get; set; }
		/// <summary>
		/// OneDay
		/// </summary>
		public DayOfWeek Day { get; set; }
		public DiscountType DiscountType { get; set; }
		/// <summary>
		/// DateRange
		/// </summary>
		public DateTime? StartDate { get; set; }

		public DateTime? EndDate { get; set; }
		/// <summary>
		/// DayOfWeek TimeRange
		/// </summary>
		public TimeSpan? OpeningTime { get; set; }

		public TimeSpan? ClosingTime { get; set; }

		/// <summary>
		/// TimePrice and DiscountPercent are both nullable, so either can be absent from a rule.
		/// </summary>
		public decimal? TimePrice { get; set; }

        public decimal? DiscountPercent { get; set; }
        /// <summary>
        /// QtyRange
        /// </summary>
        public int? Qty { get; set; }
    }
}
