/*
 * Calls the DigitalSignage API. Each call sends one request to an api/DigitalSignage route and
 * reads the whole body as text. On a success status it deserializes an ApiResponseDTO with
 * case-insensitive property names and returns its Data field. Failure statuses skip parsing:
 * SearchAsync then returns the criteria object it was given, and every other method returns null.
 */
using System.Net.Http.Json;
using System.Text.Json;
using DBModel;
using DBModel.DTO;

namespace ShareServices.ClientServices
{
    public class DigitalSignageService : IDigitalSignageService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;
        public DigitalSignageService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }

        /// <summary>
        /// The same GenericModel instance is both the request and the fallback result, so after a
        /// failed search the caller holds exactly what it sent.
        /// </summary>
        public async Task<DBModel.Models.GenericModel<DigitalSignageDTO>> SearchAsync(DBModel.Models.GenericModel<DigitalSignageDTO> model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var result = await httpClient.PostAsync("api/DigitalSignage/SearchAsync", content);
            var resultStr = await result.Content.ReadAsStringAsync();

            if (result.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DBModel.Models.GenericModel<DigitalSignageDTO>>>(resultStr, _options);

                return response.Data;
            }
            return model;
        }
        public async Task<DigitalSignageDTO> GetAsync(Guid id)
        {
            var result = await httpClient.GetAsync($"api/DigitalSignage/GetAsync?id={id}");
            var resultStr = await result.Content.ReadAsStringAsync();

            if (result.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DigitalSignageDTO>>(resultStr, _options);
                return response.Data;
            }
            return null;
        }
        /// <summary>
        /// Same flow as GetAsync but keyed by a Guid sent as the deviceId query parameter. A null
        /// result means either an error status or a successful reply whose Data was empty.
        /// </summary>
        public async Task<DigitalSignageDTO> GetByDeviceIdAsync(Guid deviceId)
        {
            var result = await httpClient.GetAsync($"api/DigitalSignage/GetByDeviceIdAsync?deviceId={deviceId}");
            var resultStr = await result.Content.ReadAsStringAsync();

            if (result.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DigitalSignageDTO>>(resultStr, _options);
                return response.Data;
            }
            return null;
        }
        /// <summary>
        /// Returns the server's copy from Data rather than the object passed in. On an error status
        /// the caller gets null, and its own model is left untouched.
        /// </summary>
        public async Task<DigitalSignageDTO> SaveAsync(DigitalSignageDTO model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var result = await httpClient.PostAsync("api/DigitalSignage/SaveAsync", content);
            var resultStr = await result.Content.ReadAsStringAsync();

            if (result.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DigitalSignageDTO>>(resultStr, _options);

                return response.Data;
            }
            return null;
        }

        /// <summary>
        /// Sent as an HTTP DELETE with the id in the query string and no body; Data carries
        /// whatever record the server reports back.
        /// </summary>
        public async Task<DigitalSignageDTO> DeleteAsync(Guid id)
        {
            var result = await httpClient.DeleteAsync($"api/DigitalSignage/DeleteAsync?id={id}");
            var resultStr = await result.Content.ReadAsStringAsync();

            if (result.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DigitalSignageDTO>>(resultStr, _options);

                return response.Data;
            }
            return null;
        }
    }
}
