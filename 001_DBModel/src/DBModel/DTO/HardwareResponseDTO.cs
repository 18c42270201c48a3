/*
 * Result of a hardware command: success flag, error text, and a scale or scan reading, keyed by
 * CorrelationId.
 */
namespace DBModel.DTO;

public class HardwareResponseDTO
{
    public Guid CorrelationId { get; set; }
    public bool Success { get; set; }
    public string? Error { get; set; }
    public HardwareScaleResult? ScaleResult { get; set; }
    public string? ScanResult { get; set; }
}
