/*
 * Declares the asynchronous contract for Uber Direct settings and two API calls. Settings methods
 * offer search, get, list, save, delete and first-record lookups on UberDirectSettingsDTO, and
 * list, get and first each have a Front variant. GenerateTokenAsync returns an
 * UberAccessTokenModel. GetQuoteAsync takes an UberQuoteRequestModel and returns the
 * UberQuoteResponseModel wrapped in ApiResponseDTO.
 */
using Models = DBModel.Models;

using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IUberDirectSettingsService
{
    Task<Models.GenericModel<UberDirectSettingsDTO>> SearchAsync(Models.GenericModel<UberDirectSettingsDTO> UberDirectSettings);
    Task<UberDirectSettingsDTO> GetAsync(Guid id);
    Task<List<UberDirectSettingsDTO>> GetAllAsync();
    Task<UberDirectSettingsDTO> SaveAsync(UberDirectSettingsDTO model);
    Task<UberDirectSettingsDTO> DeleteAsync(Guid id);
    Task<UberDirectSettingsDTO> GetFirstAsync();
    Task<List<UberDirectSettingsDTO>> GetAllFrontAsync();
    Task<UberDirectSettingsDTO> GetFrontAsync(Guid id);
    Task<UberDirectSettingsDTO> GetFirstFrontAsync();
    Task<UberAccessTokenModel> GenerateTokenAsync();
    Task<ApiResponseDTO<UberQuoteResponseModel>> GetQuoteAsync(UberQuoteRequestModel model);
}
