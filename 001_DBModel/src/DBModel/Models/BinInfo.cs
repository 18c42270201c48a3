namespace DBModel.Models
{
    /// <summary>
    /// Card BIN information returned by the CardConnect terminal
    /// </summary>
    public class BinInfo
    {
    }
}
