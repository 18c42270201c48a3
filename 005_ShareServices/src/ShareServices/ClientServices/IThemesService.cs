/*
 * Declares the same contract shape for ThemesDTO: search, get by Guid, save, delete and two
 * parameterless first-record lookups.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface IThemesService
{
	Task<Models.GenericModel<ThemesDTO>> SearchAsync(Models.GenericModel<ThemesDTO> Themes);
	Task<ThemesDTO> GetAsync(Guid id);
	Task<ThemesDTO> GetFirstAsync();
	Task<ThemesDTO> SaveAsync(ThemesDTO model);
	Task<ThemesDTO> DeleteAsync(Guid id);
	Task<ThemesDTO> GetFirstFrontAsync();
}
