/*
 * Holds a total for one year and month, with a derived short month name.
 */
namespace DBModel.Models
{
    public class DashBoardMonthModel
    {
        public DashBoardMonthModel()
        {
        }
		public int TotalAmt { get; set; }
		public int Year { get; set; }
		public int Month { get; set; }
		public string MonthStr
		{ 
			// Month 3 gives "Mar" in the current culture; a Month outside 1 to 12 makes the
			// DateTime constructor throw.
			get => new DateTime(Year, Month, 1).ToString("MMM");
			set { } 
		}
	}
}
