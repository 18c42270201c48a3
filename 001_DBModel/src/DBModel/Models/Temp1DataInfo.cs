namespace DBModel.Models
{
    /// <summary>
    /// Picture / text entry of a template 1 section
    /// </summary>
    public class Temp1DataInfo
    {
    }
}
