/*
 * Contract for device drivers: each names its device type and runs one command into a response.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using System.Threading.Tasks;

namespace HardwareShared.Drivers;

public interface IHardwareDeviceDriver
{
    HardwareDeviceType DeviceType { get; }
    Task<HardwareResponseDTO> ExecuteAsync(HardwareDeviceDTO device, HardwareCommandDTO cmd);
}
