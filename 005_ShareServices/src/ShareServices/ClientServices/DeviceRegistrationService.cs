/*
 * Wraps the DeviceRegistration web API for a client. Each method either serializes its argument to
 * JSON or puts an id in the query string, sends one HTTP request through the injected HttpClient,
 * and unwraps the server's response envelope. Calls that return records read the Data property of
 * an ApiResponseDTO, while the two boolean calls read the Result flag of an ApiResponse. On a
 * non-success status code nothing is deserialized: the search hands back the caller's model,
 * lookups and writes return null, and the boolean calls return false. The methods share no state
 * besides the client and the JSON options.
 */
using System.Net.Http.Json;
using System.Text.Json;
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices
{
    public class DeviceRegistrationService : IDeviceRegistrationService
    {
        /// <summary>
        /// Every route is relative, so the injected client must have a BaseAddress set; HttpClient
        /// rejects a relative request URI without one.
        /// </summary>
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;
        public DeviceRegistrationService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            // Case-insensitive matching lets a camelCase reply such as {"data":...,"result":true}
            // bind to the PascalCase Data and Result properties. Requests are serialized with
            // default options instead, so they go out with the model's own property names.
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }

        /// <summary>
        /// Posts the paging and filter model and returns the server's filled copy. On an error
        /// status, the same instance that was passed in comes back unchanged.
        /// </summary>
        public async Task<GenericModel<DeviceRegistrationTB>> SearchAsync(GenericModel<DeviceRegistrationTB> model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/DeviceRegistration/SearchAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            // The body is read before this check but parsed only on success, so an error body that
            // is not JSON never reaches the deserializer.
            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<DeviceRegistrationTB>>>(result, _options);

                return response.Data;
            }
            return model;
        }
        public async Task<DeviceRegistrationTB> GetAsync(Guid id)
        {
            // A Guid formats with hex digits and hyphens only, so it goes into the query string
            // without URL escaping.
            var authResult = await httpClient.GetAsync($"api/DeviceRegistration/GetAsync?id={id}");
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DeviceRegistrationTB>>(result, _options);

                return response.Data;
            }
            return null;
        }
        public async Task<List<DeviceRegistrationTB>> GetAllAsync()
        {
            var authResult = await httpClient.GetAsync($"api/DeviceRegistration/GetAllAsync");
            var result = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<List<DeviceRegistrationTB>>>(result, _options);
                return response.Data;
            }
            return null;
        }
        public async Task<DeviceRegistrationTB> SaveAsync(DeviceRegistrationTB model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/DeviceRegistration/SaveAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DeviceRegistrationTB>>(result, _options);

                return response.Data;
            }
            return null;
        }

        public async Task<DeviceRegistrationTB> DeleteAsync(Guid id)
        {
            var authResult = await httpClient.DeleteAsync($"api/DeviceRegistration/DeleteAsync?id={id}");
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DeviceRegistrationTB>>(result, _options);

                return response.Data;
            }
            return null;
        }
        /// <summary>
        /// Returns the envelope's Result flag rather than a record; an error status yields false
        /// without parsing the body.
        /// </summary>
        public async Task<bool> RegisterDeviceAsync(DeviceRegistrationTB model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/DeviceRegistration/RegisterDeviceAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponse>(result, _options);

                return response.Result;
            }
            return false;
        }
        public async Task<bool> UpdateStationInfoAsync(StationInfoDTO model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/DeviceRegistration/UpdateStationInfoAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponse>(result, _options);

                // The null-conditional check also turns a JSON body of null into false instead of
                // throwing.
                return response?.Result == true;
            }

            return false;
        }

    }
}
