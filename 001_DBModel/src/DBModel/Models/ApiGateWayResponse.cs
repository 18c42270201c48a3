namespace DBModel.Models
{
    /// <summary>
    /// Card gateway (CardConnect) answer kept with an order payment
    /// </summary>
    public class ApiGateWayResponse
    {
    }
}
