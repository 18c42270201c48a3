namespace DBModel.Models
{
    /// <summary>
    /// DataCap EMV response stream
    /// </summary>
    public class DataCap_RStream
    {
    }
}
