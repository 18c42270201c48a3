/*
 * HTTP client for the server's hardware device endpoints: search, get one, list by hub or by
 * location, save and delete. Each method sends its request and reads the body as text. Only on a
 * success status does it parse the ApiResponseDTO envelope case-insensitively and return its Data.
 * On a failed status the single-item and list calls return null, while SearchAsync hands the
 * caller's model back. Network errors and malformed JSON are not caught, so they reach the caller.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class HardwareDeviceService : IHardwareDeviceService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;

        public HardwareDeviceService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            // Case-insensitive, so the server's camel-case property names still bind.
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// Posts the whole paging model, including filter and page settings, and returns the model
        /// the server sends back.
        /// </summary>
        public async Task<GenericModel<HardwareDeviceDTO>?> SearchAsync(GenericModel<HardwareDeviceDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/HardwareDevice/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<HardwareDeviceDTO>>>(content, _options);
                // This may be null when the envelope carries no Data.
                return result.Data;
            }

            // On a failed status the caller's own model comes back unchanged, so its list still
            // holds whatever it held before.
            return model;
        }

        public async Task<HardwareDeviceDTO?> GetAsync(Guid id)
        {
            // The Guid goes into the query string in its default dashed form.
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/HardwareDevice/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<HardwareDeviceDTO>>(content, _options);
                // A success with null Data is treated as not found and gives null.
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Devices registered under the given hub device id, or null when the call fails or carries
        /// no Data.
        /// </summary>
        public async Task<List<HardwareDeviceDTO>?> GetByHubDeviceIdAsync(Guid hubDeviceId)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/HardwareDevice/GetByHubDeviceIdAsync?hubDeviceId={hubDeviceId}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<HardwareDeviceDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<List<HardwareDeviceDTO>?> GetForLocationAsync(Guid? locationId)
        {
            // A null locationId leaves nothing after locationId=, since interpolating null yields
            // an empty string.
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/HardwareDevice/GetForLocationAsync?locationId={locationId}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<HardwareDeviceDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<HardwareDeviceDTO?> SaveAsync(HardwareDeviceDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            // Posts the device and returns the copy the server sends back, or null on failure.
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/HardwareDevice/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<HardwareDeviceDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<HardwareDeviceDTO?> DeleteAsync(Guid id)
        {
            // Uses HTTP DELETE with the id in the query string and returns the server's copy of
            // the removed device, or null.
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/HardwareDevice/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<HardwareDeviceDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
