/*
 * Declares search, lookup, listing, save and delete that work directly on the DeviceRegistrationTB
 * entity rather than on a DTO.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IDeviceRegistrationService 
{
     Task<GenericModel<DeviceRegistrationTB>> SearchAsync(GenericModel<DeviceRegistrationTB> DeviceRegistration);
     Task<DeviceRegistrationTB?> GetAsync(Guid id);
     Task<List<DeviceRegistrationTB>> GetAllAsync();
     Task<DeviceRegistrationTB?> SaveAsync(DeviceRegistrationTB model);
     Task<DeviceRegistrationTB?> DeleteAsync(Guid id);
    /// <summary>
    /// RegisterDeviceAsync and UpdateStationInfoAsync report only success or failure as a bool and
    /// return no record.
    /// </summary>
    Task<bool> RegisterDeviceAsync(DeviceRegistrationTB model);
    Task<bool> UpdateStationInfoAsync(StationInfoDTO model);
}
