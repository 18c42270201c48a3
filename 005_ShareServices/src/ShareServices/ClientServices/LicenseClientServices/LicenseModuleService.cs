/*
 * HTTP client for the LicenseModule API. Each of the five calls POSTs, GETs or DELETEs a relative
 * route, reads the body, and unwraps ApiResponseDTO.Data only on a success status. All calls share
 * the injected HttpClient and one case-insensitive JsonSerializerOptions instance. A failure
 * status gives null, or the caller's own model for SearchAsync, while transport and JSON errors
 * propagate to the caller.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices;

public class LicenseModuleService : ILicenseModuleService {

    #region VAR
    /// <summary>
    /// Every route is relative, so this client needs a configured BaseAddress.
    /// </summary>
    private readonly HttpClient httpClient;
    private readonly JsonSerializerOptions _options;
    #endregion
    #region INIT
    public LicenseModuleService(HttpClient httpClient) {
        this.httpClient = httpClient;
        _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
    }
    #endregion

    #region METHODS
    /// <summary>
    /// A failure status hands back the caller's model object itself, keeping whatever criteria it
    /// held, instead of null.
    /// </summary>
    public async Task<GenericModel<LicenseModuleTB>> SearchAsync(GenericModel<LicenseModuleTB> model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        var authResult = await httpClient.PostAsync($"api/LicenseModule/SearchAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<LicenseModuleTB>>>(authContent, _options);
            return response!.Data;
        }

        return model;
    }
    public async Task<LicenseModuleTB> GetAsync(Guid id) {
        // The id goes in the query string in the Guid's default hyphenated format.
        var authResult = await httpClient.GetAsync($"api/LicenseModule/GetAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseModuleTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<List<LicenseModuleTB>> GetAllAsync() {
        // This route is GetAll, without the Async suffix used by the LicenseClient and License
        // GetAllAsync routes.
        var authResult = await httpClient.GetAsync($"api/LicenseModule/GetAll");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<List<LicenseModuleTB>>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<LicenseModuleTB> SaveAsync(LicenseModuleTB model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        // The body is serialized with default options, so property names go out with their .NET
        // casing. The caller should use the returned Data, not its argument, as the server's
        // answer.
        var authResult = await httpClient.PostAsync($"api/LicenseModule/SaveAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseModuleTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<LicenseModuleTB> DeleteAsync(Guid id) {
        // Returns the Data from the delete response, or null on a failure status. A non-JSON body
        // throws JsonException.
        var authResult = await httpClient.DeleteAsync($"api/LicenseModule/DeleteAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseModuleTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    #endregion
}
