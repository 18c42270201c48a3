/*
 * Declares the asynchronous contract for ShiftEmployeeDTO records: search, get by Guid, list,
 * save, delete and a last-record lookup.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface IShiftEmployeeService
{
	Task<Models.GenericModel<ShiftEmployeeDTO>> SearchAsync(Models.GenericModel<ShiftEmployeeDTO> ShiftEmployee);
	Task<ShiftEmployeeDTO> GetAsync(Guid id);
	Task<List<ShiftEmployeeDTO>> GetAllAsync();
	Task<ShiftEmployeeDTO> SaveAsync(ShiftEmployeeDTO model);
	Task<ShiftEmployeeDTO> DeleteAsync(Guid id);
	/// <summary>
	/// This lookup takes a string id, unlike the Guid ids that the other members use.
	/// </summary>
	Task<ShiftEmployeeDTO> GetLastByUserAsync(string id);
}
