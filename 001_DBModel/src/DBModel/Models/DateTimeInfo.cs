/*
 * Describes when something is available: optional start and end dates, a preparation time, and
 * three weekly schedules for general, pickup and delivery hours, each a list of per-day opening
 * and closing times.
 */
using DBModel.Enums;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel.Models
{
    public class DateTimeInfo
    {
        public DateTimeInfo()
        {
        }
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Starts at 0 but is nullable, so readers must still handle null.
        /// </summary>
        public int? PreparationTime { get; set; } = 0;

        public List<DaysWeekInfo> DaysWeekInfo { get; set; }

        public List<DaysWeekInfo> PickUpDaysWeekInfo { get; set; }

        public List<DaysWeekInfo> DeliveryDaysWeekInfo { get; set; }
    }

    public class DaysWeekInfo
    {
        public DaysWeekInfo()
        {
        }
		public DayOfWeek Day { get; set; }
		public TimeSpan? OpeningTime { get; set; }
		public TimeSpan? ClosingTime { get; set; }
	}
}
