/*
 * Declares search, lookup, save and delete for HardwareDeviceDTO records, with lists filtered by
 * hub device id or by a location id that may be null.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IHardwareDeviceService
{
    Task<GenericModel<HardwareDeviceDTO>> SearchAsync(GenericModel<HardwareDeviceDTO> model);
     Task<HardwareDeviceDTO?> GetAsync(Guid id);
     Task<List<HardwareDeviceDTO>> GetByHubDeviceIdAsync(Guid hubDeviceId);
     Task<List<HardwareDeviceDTO>> GetForLocationAsync(Guid? locationId);
     Task<HardwareDeviceDTO?> SaveAsync(HardwareDeviceDTO model);
     Task<HardwareDeviceDTO?> DeleteAsync(Guid id);
}
