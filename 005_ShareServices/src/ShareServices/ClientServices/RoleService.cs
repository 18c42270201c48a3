/*
 * Typed client for the role endpoints under api/Role, built on the injected HttpClient. Every path
 * is relative, so that client needs a BaseAddress. Each method sends one request, reads the body
 * as text, and, only on a success status, deserializes the ApiResponseDTO envelope and returns its
 * Data. Otherwise the method yields null, except SearchAsync, which returns the caller's own
 * model. Exceptions raised by HttpClient itself are not caught and reach the caller.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class RoleService : IRoleService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Case-insensitive matching lets camelCase JSON from the server fill PascalCase DTO
        /// properties. Request bodies are serialized without these options, so they keep the DTOs'
        /// declared property names.
        /// </summary>
        private readonly JsonSerializerOptions _options;

        public RoleService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// The search criteria travel inside the posted GenericModel, and the filled model comes
        /// back in Data. On a non-success status the very instance passed in is returned,
        /// untouched.
        /// </summary>
        public async Task<GenericModel<RoleDTO>?> SearchAsync(GenericModel<RoleDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Role/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<RoleDTO>>>(content, _options);
                return result.Data;
            }

            return model;
        }

        public async Task<RoleDTO?> GetAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Role/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<RoleDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// A null stationId still sends the parameter, with an empty value, because interpolating
        /// null yields an empty string.
        /// </summary>
        public async Task<RoleDTO?> GetLastAsync(Guid? stationId = null)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Role/GetLastAsync?stationId={stationId}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<RoleDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<List<RoleDTO>?> GetAllAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Role/GetAllAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<RoleDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Returns the server's copy from Data, or null on a failed status or a null Data; the
        /// argument object itself is not updated.
        /// </summary>
        public async Task<RoleDTO?> SaveAsync(RoleDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Role/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<RoleDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Sent as HTTP DELETE with the id in the query string. Null covers both a failed status
        /// and an envelope whose Data is null.
        /// </summary>
        public async Task<RoleDTO?> DeleteAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/Role/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<RoleDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
