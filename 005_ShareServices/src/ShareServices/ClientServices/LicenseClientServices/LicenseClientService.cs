/*
 * Typed HTTP client for the LicenseClient API. Each method sends one request to a relative route
 * and reads the body as a string. Most methods return the Data property of an ApiResponseDTO
 * envelope, but only when the status code is a success. All calls share the HttpClient passed to
 * the constructor and one case-insensitive JsonSerializerOptions instance. Failure handling
 * differs by method: most return null (searches return the input model) and let transport or JSON
 * errors propagate, a few swallow every exception, and the auth and payment-log calls read the
 * envelope whatever the status.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices;

public class LicenseClientService : ILicenseClientService {

    #region VAR
    /// <summary>
    /// Supplied by the caller. Every route in this class is relative, so the client's BaseAddress
    /// must be set before any call, or HttpClient throws InvalidOperationException.
    /// </summary>
    private readonly HttpClient httpClient;
    /// <summary>
    /// Used only for reading responses. Requests are serialized with default options, so outgoing
    /// property names keep their .NET casing, while incoming names match regardless of case: a
    /// server field named "data" still fills Data.
    /// </summary>
    private readonly JsonSerializerOptions _options;
    #endregion
    #region INIT
    public LicenseClientService(HttpClient httpClient) {
        this.httpClient = httpClient;
        _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
    }
    #endregion

    #region METHODS
    /// <summary>
    /// On a failure status this returns the same model object that was passed in, so the caller
    /// gets back its own criteria rather than null. A success replaces it with the deserialized
    /// response.
    /// </summary>
    public async Task<GenericModel<LicenseClientTB>> SearchAsync(GenericModel<LicenseClientTB> model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        var authResult = await httpClient.PostAsync($"api/LicenseClient/SearchAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            // The ! assumes the body is a JSON object. A literal null body makes response null and
            // throws NullReferenceException, and a non-JSON body throws JsonException from
            // Deserialize.
            var response = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<LicenseClientTB>>>(authContent, _options);
            return response!.Data;
        }

        return model;
    }
    public async Task<LicenseClientTB> GetAsync(Guid id) {
        // The Guid is written in its default hyphenated format, which needs no URL escaping in the
        // query string.
        var authResult = await httpClient.GetAsync($"api/LicenseClient/GetAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseClientTB>>(authContent, _options);
            return response!.Data;
        }

        // null! only silences the nullable warning. Callers receive null for any non-success
        // status, such as 404 or 500, so they must null-check the result.
        return null!;
    }
    public async Task<List<LicenseClientTB>> GetAllAsync() {
        var authResult = await httpClient.GetAsync($"api/LicenseClient/GetAllAsync");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<List<LicenseClientTB>>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<LicenseClientTB> SaveAsync(LicenseClientTB model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        var authResult = await httpClient.PostAsync($"api/LicenseClient/SaveAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseClientTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<LicenseClientTB> DeleteAsync(Guid id) {
        var authResult = await httpClient.DeleteAsync($"api/LicenseClient/DeleteAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseClientTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<LicenseClientTB> GetFirstAsync() {
        var authResult = await httpClient.GetAsync($"api/LicenseClient/GetFirstAsync");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseClientTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    /// <summary>
    /// Every failure path ends in null: a transport error, a non-JSON body, or a non-success
    /// status. Callers therefore need only a null check and never see an exception from this call.
    /// </summary>
    public async Task<LicenseExpiryNoticeDTO> GetExpiryNoticeAsync() {
        try {
            var authResult = await httpClient.GetAsync("api/LicenseClient/GetExpiryNoticeAsync");
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode) {
                var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseExpiryNoticeDTO>>(authContent, _options);
                // The ?. here means a literal JSON null body also yields null instead of throwing,
                // unlike the ! used elsewhere in this class.
                return response?.Data;
            }
        } catch {
            
        }

        return null;
    }
    #endregion
    #region MODULE
    /// <summary>
    /// The module list is fetched through the LicenseClient route, not through api/LicenseModule as
    /// LicenseModuleService.GetAllAsync does.
    /// </summary>
    public async Task<List<LicenseModuleTB>> LicenseModuleGetAllAsync() {
        var authResult = await httpClient.GetAsync($"api/LicenseClient/LicenseModuleGetAll");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<List<LicenseModuleTB>>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    #endregion
    public async Task CheckLicenseStatus() {
        try {
            // The body is read, but nothing is returned and all exceptions are caught. The method
            // completes normally whether the server answers, rejects the request or is
            // unreachable.
            var authResult = await httpClient.GetAsync($"api/LicenseClient/CheckLicenseStatus");
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode) { }
        } catch {
            
        }
    }
    ///SERVICE
    public async Task<string> GetLicenseUrlAsync() {
        // Returns the string carried in Data on success, or null for a failure status. Network and
        // parse errors are not caught here.
        var authResult = await httpClient.GetAsync($"api/LicenseClient/GetLicenseUrlAsync");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<string>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }

    public async Task<ApiResponseDTO<LicenseTB>> InitiateLicenseAuthAsync(LicenseTB model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        // No status check is made: the envelope is deserialized for any status, so the caller sees
        // the server's Result and Message on a rejection too. An empty or non-JSON body throws
        // JsonException.
        var authResult = await httpClient.PostAsync($"api/LicenseClient/InitiateLicenseAuthAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        return JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options)!;
    }
    public async Task<ApiResponseDTO<LicenseTB>> LicenseAuthAsync(LicenseTB model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        // Same status-independent handling as InitiateLicenseAuthAsync, sent to a different route
        // with the same LicenseTB body.
        var authResult   = await httpClient.PostAsync($"api/LicenseClient/LicenseAuthAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        return JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options)!;
    }
    /// <summary>
    /// Follows the same success-only unwrapping as GetAsync, but against the license route and
    /// returning LicenseTB.
    /// </summary>
    public async Task<LicenseTB> GetLicenseAsync(Guid id) {
        var authResult = await httpClient.GetAsync($"api/LicenseClient/GetLicenseAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<ApiResponseDTO<LicenseTB>> DeleteLicenseAsync(Guid id) {
        var authResult = await httpClient.DeleteAsync($"api/LicenseClient/DeleteLicenseAsync?id={id}");
        var authContent = await authResult.Content.ReadAsStringAsync();
        // Unlike the other delete calls, this returns the whole envelope rather than its Data. It
        // still does so only on success; any failure status gives null.
        if (authResult.IsSuccessStatusCode) {
            return JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options)!;
        }

        return null!;
    }
    public async Task<LicenseTB> CancelLicenseAsync(LicenseTB model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        // The model travels in a POST body rather than as an id, so the server receives the full
        // object as serialized with default options.
        var authResult = await httpClient.PostAsync($"api/LicenseClient/CancelLicenseAsync", req);
        var authContent = await authResult.Content.ReadAsStringAsync();
        if (authResult.IsSuccessStatusCode) {
            var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options);
            return response!.Data;
        }

        return null!;
    }
    public async Task<GenericModel<LicensePaymentLogTB>> PaymentLogsSearchAsync(GenericModel<LicensePaymentLogTB> model) {
        var req = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
        var res = await httpClient.PostAsync($"api/LicenseClient/PaymentLogsSearchAsync", req);
        var content = await res.Content.ReadAsStringAsync();
        // The status code is ignored, and success is decided by the envelope's Result flag. For
        // example, a 400 response whose body has Result false and Message "x" throws
        // InvalidOperationException("x").
        var response = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<LicensePaymentLogTB>>>(content, _options);
        if (!response!.Result)
            throw new InvalidOperationException(response.Message??"");
        return response.Data!;
    }

    public async Task<LicenseTB> GetLicenseTrialAsync(Guid businessId) {
        try {
            // A catch-all wraps this call, so network errors and malformed bodies give null,
            // exactly as a failure status does.
            var authResult = await httpClient.GetAsync($"api/LicenseClient/GetLicenseTrialAsync?businessId={businessId}");
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode) {
                var response = JsonSerializer.Deserialize<ApiResponseDTO<LicenseTB>>(authContent, _options);
                return response!.Data;
            }
        } catch {
            
        }

        return null!;
    }
}
