namespace DBModel.Models
{
    /// <summary>
    /// Drop-off point of an Uber Direct delivery
    /// </summary>
    public class UberDropoff
    {
    }
}
