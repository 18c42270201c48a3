/*
 * Declares the asynchronous contract for RolePermissionDTO: a GenericModel search, get by id, the
 * last record, a full list, save and delete.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface IRolePermissionService
{
	Task<Models.GenericModel<RolePermissionDTO>> SearchAsync(Models.GenericModel<RolePermissionDTO> RolePermission);
	Task<RolePermissionDTO> GetAsync(Guid id);
	/// <summary>
	/// stationId is optional and defaults to null.
	/// </summary>
	Task<RolePermissionDTO> GetLastAsync(Guid? stationId = null);
	Task<List<RolePermissionDTO>> GetAllAsync();
	Task<RolePermissionDTO> SaveAsync(RolePermissionDTO model);
	Task<RolePermissionDTO> DeleteAsync(Guid id);
}
