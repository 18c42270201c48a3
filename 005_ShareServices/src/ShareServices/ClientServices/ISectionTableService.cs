/*
 * Declares the asynchronous contract for SectionTableDTO records: search, get, list, save and
 * delete. GetAllByParentAsync also returns a list for a given Guid.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface ISectionTableService
{
	Task<Models.GenericModel<SectionTableDTO>> SearchAsync(Models.GenericModel<SectionTableDTO> SectionTable);
	Task<SectionTableDTO> GetAsync(Guid id);
	Task<List<SectionTableDTO>> GetAllAsync();
	Task<SectionTableDTO> SaveAsync(SectionTableDTO model);
	Task<SectionTableDTO> DeleteAsync(Guid id);
	Task<List<SectionTableDTO>> GetAllByParentAsync(Guid id);
}
