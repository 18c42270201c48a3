/*
 * Declares the same asynchronous search, get, last, list, save and delete contract for RoleDTO,
 * with an optional stationId on GetLastAsync.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface IRoleService
{
	Task<Models.GenericModel<RoleDTO>> SearchAsync(Models.GenericModel<RoleDTO> Role);
	Task<RoleDTO> GetAsync(Guid id);
	Task<RoleDTO> GetLastAsync(Guid? stationId = null);
	Task<List<RoleDTO>> GetAllAsync();
	Task<RoleDTO> SaveAsync(RoleDTO model);
	Task<RoleDTO> DeleteAsync(Guid id);
}
