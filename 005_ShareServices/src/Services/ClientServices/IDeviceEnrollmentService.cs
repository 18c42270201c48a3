/*
 * Reports the business registration status as a BusinessRegistrationStatusDTO and takes no input.
 */
using DBModel.DTO;

namespace ShareServices.ClientServices;

public interface IDeviceEnrollmentService
{
    Task<BusinessRegistrationStatusDTO> GetRegistrationStatusAsync();
}
