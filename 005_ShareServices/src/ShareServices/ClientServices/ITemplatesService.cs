/*
 * Declares asynchronous search, get, save and delete for TemplatesDTO, plus two parameterless
 * first-record lookups, GetFirstAsync and GetFirstFrontAsync.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface ITemplatesService
{
	Task<Models.GenericModel<TemplatesDTO>> SearchAsync(Models.GenericModel<TemplatesDTO> Templates);
	Task<TemplatesDTO> GetAsync(Guid id);
	Task<TemplatesDTO> GetFirstAsync();
	Task<TemplatesDTO> SaveAsync(TemplatesDTO model);
	Task<TemplatesDTO> DeleteAsync(Guid id);
	Task<TemplatesDTO> GetFirstFrontAsync();
}
