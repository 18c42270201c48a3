namespace DBModel.DTO;

public class HardwareScaleResult
{
    /// <summary>
    /// Weight has no unit of its own; read it together with Unit.
    /// </summary>
    public decimal Weight { get; set; }
    public string Unit { get; set; }
    public bool Stable { get; set; }
}
