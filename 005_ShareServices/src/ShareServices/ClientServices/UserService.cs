/*
 * Client-side proxy for the server's user endpoints. Each method builds a relative api/User
 * request on the injected HttpClient, sends DTOs as JSON and unwraps the reply. Query methods read
 * an ApiResponseDTO envelope and return its Data. On a failure status they return null, except
 * SearchAsync, which returns the caller's own model. Save, Delete and ChangePsw read an
 * ApiResponse from the body whatever the status, and turn any thrown exception into a failed
 * ApiResponse. GetReport hands back the raw response stream, and GetUserId reads the id kept in
 * browser local storage instead of calling the server.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;
using Blazored.LocalStorage;

namespace ShareServices.ClientServices
{
    public class UserService : IUserService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Used only to read replies: case-insensitive matching lets camelCase JSON from the server
        /// fill PascalCase DTO properties. Outgoing bodies are serialized with default options, so
        /// property names go out as declared.
        /// </summary>
        private readonly JsonSerializerOptions _options;
        private readonly ILocalStorageService localStorage;

        /// <summary>
        /// Every request path below is relative, so the injected client needs a BaseAddress;
        /// HttpClient throws InvalidOperationException for a relative URI without one.
        /// </summary>
        public UserService(HttpClient httpClient, ILocalStorageService localStorage)
        {
            this.httpClient = httpClient;
            this.localStorage = localStorage;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        public async Task<GenericModel<UserDTO>?> SearchAsync(GenericModel<UserDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/User/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            // The body is read before the status check but used only on success; on any failure
            // status the caller gets back the very object it passed, unchanged.
            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<UserDTO>>>(content, _options);
                return result.Data;
            }

            return model;
        }

        public async Task<List<UserDTO>?> GetAll()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/User/GetAll");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<UserDTO>>>(content, _options);
                // A success reply whose Data is missing or null also gives null, so callers can't
                // tell it from an HTTP failure.
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<List<UserDTO>?> GetAllSellers()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/User/GetAllSellers");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<UserDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<UserDTO?> Get(string Id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/User/Get?id={Id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<UserDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Unlike the query methods, the status code is not checked. An error body that parses as
        /// an ApiResponse is returned as is, and anything that throws (network failure, non-JSON
        /// body) becomes Result = false carrying the exception message.
        /// </summary>
        public async Task<ApiResponse?> Save(UserDTO data)
        {
            try
            {
                var jsonString = JsonSerializer.Serialize(data);
                var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
                HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/User/Save", response);
                var content = await AuthResult.Content.ReadAsStringAsync();
                return JsonSerializer.Deserialize<ApiResponse>(content, _options);
            }
            catch (Exception ex)
            {
                return new ApiResponse { Result = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Same contract as Save: the body is parsed whatever the status, and exceptions become a
        /// failed ApiResponse.
        /// </summary>
        public async Task<ApiResponse?> Delete(string Id)
        {
            try
            {
                HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/User/Delete?id={Id}");
                var content = await AuthResult.Content.ReadAsStringAsync();
                return JsonSerializer.Deserialize<ApiResponse>(content, _options);
            }
            catch (Exception ex)
            {
                return new ApiResponse { Result = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Same contract as Save, posting the password-change DTO.
        /// </summary>
        public async Task<ApiResponse?> ChangePsw(UserChangePswDTO data)
        {
            try
            {
                var jsonString = JsonSerializer.Serialize(data);
                var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
                HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/User/ChangePsw", response);
                var content = await AuthResult.Content.ReadAsStringAsync();
                return JsonSerializer.Deserialize<ApiResponse>(content, _options);
            }
            catch (Exception ex)
            {
                return new ApiResponse { Result = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Unwraps the reply like Get: null on a failure status or when Data is absent.
        /// </summary>
        public async Task<UserDTO?> GetByName(string name)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/User/GetByName?name={name}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<UserDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<Stream?> GetReport(GenericModel<UserDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/User/GetReport", response);

            // A failure status gives null without reading the body; on success the caller owns the
            // returned stream and must dispose it.
            if (AuthResult.IsSuccessStatusCode)
                return await AuthResult.Content.ReadAsStreamAsync();

            return null;
        }

        // The signed-in user's id, stored by AuthenticationService at login.
        public async Task<string?> GetUserId()
        {
            // Gives null when nothing is stored under the key.
            return await localStorage.GetItemAsync<string>("userId");
        }

        /// <summary>
        /// Same unwrapping as Get and GetByName, looked up by code instead of id.
        /// </summary>
        public async Task<UserDTO?> GetByCode(string code)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/User/GetByCode?code={code}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<UserDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
