/*
 * Holds integer totals for all, failed and successful amounts, and a per-month list that stays
 * null until assigned.
 */
namespace DBModel.Models
{
    public class DashBoardModel
    {
        public DashBoardModel()
        {
        }
		public int TotalAmt { get; set; }
		public int FailedAmt { get; set; }
		public int SuccessAmt { get; set; }
		public List<DashBoardMonthModel> MonthModels { get; set; }
	}
}
