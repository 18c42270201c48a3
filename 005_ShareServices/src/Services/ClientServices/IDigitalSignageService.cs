/*
 * Declares search, save and delete for DigitalSignageDTO records, with lookup either by record id
 * or by a device id.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IDigitalSignageService
{
     Task<GenericModel<DigitalSignageDTO>> SearchAsync(GenericModel<DigitalSignageDTO> model);
     Task<DigitalSignageDTO?> GetAsync(Guid id);
     Task<DigitalSignageDTO?> GetByDeviceIdAsync(Guid deviceId);
     Task<DigitalSignageDTO?> SaveAsync(DigitalSignageDTO model);
     Task<DigitalSignageDTO?> DeleteAsync(Guid id);
}
