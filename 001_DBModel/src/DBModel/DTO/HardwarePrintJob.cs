using DBModel.Enums;
using DBModel.Models;

namespace DBModel.DTO;

/// <summary>
/// Document the hub builds (through the PDF service) and prints
/// </summary>
public class HardwarePrintJob
{
    /// <summary>
    /// Every field but Kind is nullable, so a job may carry none.
    /// </summary>
    public PrintJobKind Kind { get; set; }
    public Guid? OrderId { get; set; }
    public Guid? VirtualPrinterId { get; set; }
    public RptEmployeeShiftRequest? ShiftModel { get; set; }
}
