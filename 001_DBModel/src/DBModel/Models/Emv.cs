namespace DBModel.Models
{
    /// <summary>
    /// EMV data printed on a card receipt
    /// </summary>
    public class Emv
    {
    }
}
