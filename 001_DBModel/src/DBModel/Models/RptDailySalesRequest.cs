namespace DBModel.Models
{
    /// <summary>
    /// Request of the daily sales report
    /// </summary>
    public class RptDailySalesRequest
    {
    }
}
