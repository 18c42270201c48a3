/*
 * Typed client for the theme endpoints under api/Themes, using the injected HttpClient with
 * relative paths. Each method sends one request and reads the body as a string. Only for a success
 * status is the ApiResponseDTO envelope deserialized and its Data returned. Any other status
 * yields null, except SearchAsync, which gives back the model it received. GetFirstAsync and
 * GetFirstFrontAsync take no arguments and leave the choice of theme to the server.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class ThemesService : IThemesService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Case-insensitive property matching applies to responses only; request bodies are
        /// serialized with default options.
        /// </summary>
        private readonly JsonSerializerOptions _options;

        public ThemesService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// On success the GenericModel from Data is returned. On a failed status the argument
        /// itself comes back, with nothing filled in.
        /// </summary>
        public async Task<GenericModel<ThemesDTO>?> SearchAsync(GenericModel<ThemesDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Themes/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<ThemesDTO>>>(content, _options);
                return result.Data;
            }

            return model;
        }

        public async Task<ThemesDTO?> GetAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Themes/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ThemesDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// The server decides which theme counts as first. Null results from a failed status or a
        /// null Data.
        /// </summary>
        public async Task<ThemesDTO?> GetFirstAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Themes/GetFirstAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ThemesDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Returns the theme as the server sends it back in Data, or null; the model passed in is
        /// not modified.
        /// </summary>
        public async Task<ThemesDTO?> SaveAsync(ThemesDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Themes/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ThemesDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<ThemesDTO?> DeleteAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/Themes/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ThemesDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Handled exactly like GetFirstAsync; only the endpoint differs.
        /// </summary>
        public async Task<ThemesDTO?> GetFirstFrontAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Themes/GetFirstFrontAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<ThemesDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
