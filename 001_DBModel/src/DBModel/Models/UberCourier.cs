namespace DBModel.Models
{
    /// <summary>
    /// Courier of an Uber Direct delivery
    /// </summary>
    public class UberCourier
    {
    }
}
