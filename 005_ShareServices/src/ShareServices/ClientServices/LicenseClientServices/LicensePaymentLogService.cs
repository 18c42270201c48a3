/*
 * HTTP client for the LicensePaymentLog API. Each of the six methods sends one request on a
 * relative route through the shared HttpClient and reads the body as text. On a success status it
 * deserializes an ApiResponseDTO with the instance's case-insensitive options and returns its
 * Data. A failure status returns null, except in SearchAsync, which returns the model it was
 * given. Network errors and unparseable bodies are not caught and reach the caller.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices;

public class LicensePaymentLogService : ILicensePaymentLogService {

    #region VAR
    /// <summary>
    /// Every route is relative, so the injected client's BaseAddress must be set.
    /// </summary>
    private readonly HttpClient httpClient;
    private readonly JsonSerializerOptions _options;
    #endregion
    #region INIT
    public LicensePaymentLogService(HttpClient httpClient) {
        this.httpClient = httpClient;
        // Built once per instance and reused for every Deserialize call. Request serialization
        // does not use these options.
        _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
    }
    #endregion

    #region METHODS
    /// <summary>
    /// On a failure status the input model is returned unchanged, so callers never get null from
    /// this method.
    /// </summary>
    public async Task<GenericModel<LicensePaymentLogTB>> SearchAsync(GenericModel<LicensePaymentLogTB> model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        var authResult = await httpClient.PostAsync($"api/LicensePaymentLog/SearchAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<LicensePaymentLogTB>>>(authContent, _options);
            // The ! assumes a JSON object body; a literal null body throws NullReferenceException
            // here.
            return response!.Data;
        }

        return model;
    }
    public async Task<LicensePaymentLogTB> GetAsync(Guid id) {
        var authResult = await httpClient.GetAsync($"api/LicensePaymentLog/GetAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicensePaymentLogTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<List<LicensePaymentLogTB>> GetAllAsync() {
        // This route is GetAll, without the Async suffix. The result is a list, or null on a
        // failure status.
        var authResult = await httpClient.GetAsync($"api/LicensePaymentLog/GetAll");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<List<LicensePaymentLogTB>>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<List<LicensePaymentLogTB>> GetAllByBusinessAsync(Guid id) {
        // The id is sent in the same id query parameter as GetAsync, but the result is a list, or
        // null on a failure status.
        var authResult = await httpClient.GetAsync($"api/LicensePaymentLog/GetAllByBusinessAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<List<LicensePaymentLogTB>>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<LicensePaymentLogTB> SaveAsync(LicensePaymentLogTB model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        // The returned Data, not the argument, is what the server sent back; the argument is never
        // modified.
        var authResult = await httpClient.PostAsync($"api/LicensePaymentLog/SaveAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicensePaymentLogTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<LicensePaymentLogTB> DeleteAsync(Guid id) {
        // A failure status gives null rather than an exception, so callers must null-check.
        var authResult = await httpClient.DeleteAsync($"api/LicensePaymentLog/DeleteAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicensePaymentLogTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    #endregion
}
