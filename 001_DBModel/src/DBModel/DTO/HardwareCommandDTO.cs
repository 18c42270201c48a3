using DBModel.Enums;

namespace DBModel.DTO;

/// <summary>
/// Command for a hardware device (printer, drawer, scale, scanner) run by a hardware hub
/// </summary>
public class HardwareCommandDTO
{
    public Guid CorrelationId { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Hardware device the command is for (the server relays it to that device's hub)
    /// </summary>
    public Guid? DeviceId { get; set; }
    public HardwareActionType Action { get; set; }
    public HardwarePrintData? Print { get; set; }
    public HardwarePrintJob? PrintJob { get; set; }
    public HardwareReadOptions? Scale { get; set; }
}
