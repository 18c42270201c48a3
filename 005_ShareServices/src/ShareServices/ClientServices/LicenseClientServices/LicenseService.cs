/*
 * HTTP client for the License API, covering get, list, save and delete calls, two search variants,
 * authentication and a dashboard fetch. Most calls unwrap ApiResponseDTO.Data only when the status
 * is a success. Otherwise they return null, or the caller's own model for the two searches.
 * LicenseAuthAsync instead returns the whole envelope for any status. All calls share the injected
 * HttpClient and one case-insensitive JsonSerializerOptions instance used for reading responses.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices;

public class LicenseService : ILicenseService {

    #region VAR
    /// <summary>
    /// Every route is relative, so the client's BaseAddress must be configured before use.
    /// </summary>
    private readonly HttpClient httpClient;
    private readonly JsonSerializerOptions _options;
    #endregion
    #region INIT
    public LicenseService(HttpClient httpClient) {
        this.httpClient = httpClient;
        _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
    }
    #endregion

    #region METHODS
    /// <summary>
    /// A failure status returns the caller's model object unchanged; a success returns the
    /// deserialized copy from the response.
    /// </summary>
    public async Task<GenericModel<LicenseTB>> SearchAsync(GenericModel<LicenseTB> model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        var authResult = await httpClient.PostAsync($"api/License/SearchAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<LicenseTB>>>(authContent, _options);
            return response!.Data;
        }

        return model;
    }
    public async Task<LicenseTB> GetAsync(Guid id) {
        // The Guid goes into the query string in its default hyphenated format.
        var authResult = await httpClient.GetAsync($"api/License/GetAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<List<LicenseTB>> GetAllAsync() {
        var authResult = await httpClient.GetAsync($"api/License/GetAllAsync");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<List<LicenseTB>>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<LicenseTB> SaveAsync(LicenseTB model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        var authResult = await httpClient.PostAsync($"api/License/SaveAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<LicenseTB> DeleteAsync(Guid id) {
        // Failure statuses return null rather than throwing, so callers must null-check. Transport
        // errors still propagate.
        var authResult = await httpClient.DeleteAsync($"api/License/DeleteAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    /// <summary>
    /// Same shape as SearchAsync but on a separate route. A failure status likewise returns the
    /// caller's model.
    /// </summary>
    public async Task<GenericModel<LicenseTB>> SearchAllFrontAsync(GenericModel<LicenseTB> model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        var authResult = await httpClient.PostAsync($"api/License/SearchAllFrontAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<LicenseTB>>>(authContent, _options);
            return response!.Data;
        }

        return model;
    }
    public async Task<ApiResponseDTO<LicenseTB>> LicenseAuthAsync(LicenseTB model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        // No status check is made, so the server's Result and Message reach the caller even when
        // the status is a failure. An empty or non-JSON body throws JsonException.
        var authResult = await httpClient.PostAsync($"api/License/LicenseAuthAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        return JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options)!;
    }

    public async Task<LicensesDashboardModel> GetLicenseDashboard() {
        var authResult = await httpClient.GetAsync($"api/License/GetLicenseDashboard");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicensesDashboardModel>>(authContent, _options);
            // The second ! only silences the nullable warning on Data; a missing Data still comes
            // back as null.
            return response!.Data!;
        }

        return null!;
    }
    #endregion
}
