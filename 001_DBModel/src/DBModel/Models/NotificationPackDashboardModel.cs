/*
 * Two dashboard count holders: available SMS, email and pack totals for notification packages, and
 * available and expired license counts.
 */
namespace DBModel.Models
{
    public class NotificationPackDashboardModel
    {
        public int SmsAvailables { get; set; }
        public int EmailAvailables { get; set; }
        public int PackAvailables { get; set; }
    }

    public class LicensesDashboardModel
    {
        public int LicensesAvailables { get; set; }
        public int LicensesExpired { get; set; }
    }
}
