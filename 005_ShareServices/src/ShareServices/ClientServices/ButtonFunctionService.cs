/*
 * Wraps the server's ButtonFunction API as typed async calls over the injected HttpClient, using
 * relative URLs under api/ButtonFunction that depend on the client's BaseAddress. Search and save
 * POST the DTO as UTF-8 JSON, reads use GET with a query parameter, and delete uses DELETE. On a
 * success status the ApiResponseDTO envelope is deserialized with the shared case-insensitive
 * options and its Data returned; otherwise the result is null, or the caller's own model for
 * search.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class ButtonFunctionService : IButtonFunctionService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Applied only to deserializing replies so that camelCase JSON keys bind to PascalCase
        /// properties.
        /// </summary>
        private readonly JsonSerializerOptions _options;

        public ButtonFunctionService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        public async Task<GenericModel<ButtonFunctionDTO>?> SearchAsync(GenericModel<ButtonFunctionDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/ButtonFunction/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<ButtonFunctionDTO>>>(content, _options);
                return result.Data;
            }

            // A failed status returns the argument unchanged rather than null.
            return model;
        }

        public async Task<ButtonFunctionDTO?> GetAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/ButtonFunction/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ButtonFunctionDTO>>(content, _options);
                // Null here means a non-success status, a null envelope or an envelope without
                // Data.
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<ButtonFunctionDTO?> GetByUpcAsync(string upc)
        {
            // Looks a button function up by a string key passed as the upc query parameter instead
            // of by Guid; not found and failure both give null.
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/ButtonFunction/GetByUpcAsync?upc={upc}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ButtonFunctionDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<ButtonFunctionDTO?> SaveAsync(ButtonFunctionDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            // The returned DTO is the server's copy from the reply, not the object passed in.
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/ButtonFunction/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ButtonFunctionDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<ButtonFunctionDTO?> DeleteAsync(Guid id)
        {
            // The id goes in the query string and the request has no body.
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/ButtonFunction/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ButtonFunctionDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
