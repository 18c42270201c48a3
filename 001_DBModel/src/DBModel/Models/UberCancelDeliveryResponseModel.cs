namespace DBModel.Models
{
    /// <summary>
    /// Uber Direct answer to a delivery cancellation
    /// </summary>
    public class UberCancelDeliveryResponseModel
    {
    }
}
