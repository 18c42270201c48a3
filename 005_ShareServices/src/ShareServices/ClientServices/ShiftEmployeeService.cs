/*
 * Typed client for the shift employee endpoints under api/ShiftEmployee, calling them through the
 * injected HttpClient with relative paths. Each method sends one request and reads the body text.
 * Only on a success status does it deserialize the ApiResponseDTO envelope and hand back its Data.
 * A non-success status yields null, except SearchAsync, which returns the model it was passed.
 * Errors thrown by HttpClient or the deserializer propagate to the caller.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class ShiftEmployeeService : IShiftEmployeeService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// PropertyNameCaseInsensitive lets response JSON bind regardless of key casing; outgoing
        /// bodies do not use these options.
        /// </summary>
        private readonly JsonSerializerOptions _options;

        public ShiftEmployeeService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// The returned GenericModel is a new object read from the response on success, but the
        /// same instance as the argument on failure.
        /// </summary>
        public async Task<GenericModel<ShiftEmployeeDTO>?> SearchAsync(GenericModel<ShiftEmployeeDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/ShiftEmployee/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<ShiftEmployeeDTO>>>(content, _options);
                return result.Data;
            }

            return model;
        }

        public async Task<ShiftEmployeeDTO?> GetAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/ShiftEmployee/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ShiftEmployeeDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Null signals a failed status or an absent Data. A successful response with no rows gives
        /// an empty list, not null.
        /// </summary>
        public async Task<List<ShiftEmployeeDTO>?> GetAllAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/ShiftEmployee/GetAllAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<ShiftEmployeeDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<ShiftEmployeeDTO?> SaveAsync(ShiftEmployeeDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/ShiftEmployee/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ShiftEmployeeDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Returns what the server puts in Data for the deleted id, or null when the status fails
        /// or Data is absent.
        /// </summary>
        public async Task<ShiftEmployeeDTO?> DeleteAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/ShiftEmployee/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ShiftEmployeeDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Unlike the other lookups, the id here is a string and is written into the query exactly
        /// as given. The result is the single ShiftEmployeeDTO the server returns for that user, or
        /// null.
        /// </summary>
        public async Task<ShiftEmployeeDTO?> GetLastByUserAsync(string id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/ShiftEmployee/GetLastByUserAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ShiftEmployeeDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
