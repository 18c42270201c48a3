namespace DBModel.Models
{
    /// <summary>
    /// Pick-up point of an Uber Direct delivery
    /// </summary>
    public class UberPickup
    {
    }
}
