/*
 * Declares location operations on LocationDTO, Front variants of the read calls, and
 * GetTaxexAsync, which yields a decimal for a single location id.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface ILocationService
{
    Task<GenericModel<LocationDTO>> SearchAsync(GenericModel<LocationDTO> Location);
    Task<LocationDTO?> GetAsync(Guid id);
    Task<List<LocationDTO>> GetAllAsync();
    Task<LocationDTO?> SaveAsync(LocationDTO model);
    Task<LocationDTO?> DeleteAsync(Guid id);
    Task<List<LocationDTO>?> GetAllFrontAsync();
    Task<LocationDTO?> GetFrontAsync(Guid id);
    Task<decimal> GetTaxexAsync(Guid id);
}
