using System;
using DBModel.DTO;

namespace ShareServices.ClientServices;

public interface IHardwareCommandService
{
    Task<HardwareResponseDTO?> SendCommandAsync(HardwareCommandDTO cmd, TimeSpan? timeout = null);
}
