/*
 * HTTP client for the server's location endpoints: search, get one, list all, save, delete, the
 * two Front variants and GetTaxexAsync. Every call reads the body as text, and only on a success
 * status parses the ApiResponseDTO envelope and returns its Data. Failures give null for objects
 * and lists, the caller's own model for SearchAsync, and 0 for GetTaxexAsync. Transport errors and
 * malformed JSON are not caught here, so the caller must handle them.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class LocationService : ILocationService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;

        public LocationService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            // Case-insensitive, so a lower-case data key in the body still fills Data.
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// Sends the paging model, including filter and page settings, and returns the server's
        /// version of it.
        /// </summary>
        public async Task<GenericModel<LocationDTO>?> SearchAsync(GenericModel<LocationDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Location/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<LocationDTO>>>(content, _options);
                // This may be null when the envelope carries no Data.
                return result.Data;
            }

            // A failed status hands back the caller's model exactly as it was sent.
            return model;
        }

        public async Task<LocationDTO?> GetAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Location/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<LocationDTO>>(content, _options);
                // A success without Data is treated as not found and yields null.
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Returns null, not an empty list, when the call fails or carries no Data.
        /// </summary>
        public async Task<List<LocationDTO>?> GetAllAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Location/GetAllAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<LocationDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<LocationDTO?> SaveAsync(LocationDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            // Posts the location and returns the copy the server sends back, or null on failure.
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Location/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<LocationDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<LocationDTO?> DeleteAsync(Guid id)
        {
            // Uses HTTP DELETE with the id in the query string and returns the server's copy of
            // the removed location, or null.
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/Location/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<LocationDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Same handling as GetAllAsync, against the separate GetAllFrontAsync endpoint.
        /// </summary>
        public async Task<List<LocationDTO>?> GetAllFrontAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Location/GetAllFrontAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<LocationDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Same handling as GetAsync, against the GetFrontAsync endpoint.
        /// </summary>
        public async Task<LocationDTO?> GetFrontAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Location/GetFrontAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<LocationDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Returns the decimal the server sends for this location. A failed call and a stored value
        /// of zero both come back as 0.
        /// </summary>
        public async Task<decimal> GetTaxexAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Location/GetTaxexAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<decimal>>(content, _options);
                // Only a null envelope is rejected. If a successful body has no data field, Data
                // defaults to 0: {"result":true} gives 0, while {"data":8.25} gives 8.25.
                if (result != null)
                    return result.Data;
            }

            return 0;
        }
    }
}
