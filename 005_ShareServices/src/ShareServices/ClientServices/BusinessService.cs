/*
 * Wraps the server's Business API as typed async calls over the injected HttpClient and unwraps
 * each JSON reply from its ApiResponseDTO envelope. Every URL is relative and starts with
 * api/Business, so the client's BaseAddress must be set before any call. Search and save POST the
 * DTO as a UTF-8 JSON body, reads use GET with an id in the query string where one is needed, and
 * delete uses DELETE. On a success status the body is deserialized with the shared options and its
 * Data is returned; otherwise the result is null, or the caller's own model for search.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class BusinessService : IBusinessService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Used only when reading replies: case-insensitive matching lets camelCase keys such as
        /// "data" bind to the Data property. Requests are serialized with default options, so they
        /// keep the C# property names as written.
        /// </summary>
        private readonly JsonSerializerOptions _options;

        public BusinessService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// Returns the GenericModel the server sends back, which is a different object from the
        /// argument.
        /// </summary>
        public async Task<GenericModel<BusinessDTO>?> SearchAsync(GenericModel<BusinessDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Business/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<BusinessDTO>>>(content, _options);
                return result.Data;
            }

            // On a non-success status the argument itself comes back unchanged, so a caller cannot
            // detect failure by checking for null.
            return model;
        }

        public async Task<BusinessDTO?> GetAsync(Guid id)
        {
            // The Guid is written in its default hyphenated form, for example
            // ?id=3f2504e0-4f89-11d3-9a0c-0305e82c3301, which needs no URL escaping.
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Business/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<BusinessDTO>>(content, _options);
                // Null covers three cases: a non-success status, a body that deserializes to null,
                // or an envelope with no Data.
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<List<BusinessDTO>?> GetAllAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Business/GetAllAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                // An empty list in the reply is returned as an empty list; null means only that
                // the call or the envelope failed.
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<BusinessDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<BusinessDTO?> SaveAsync(BusinessDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            // The DTO returned is the one from the reply, not the argument, so any value the
            // server set is seen only in the result.
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Business/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<BusinessDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<BusinessDTO?> DeleteAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/Business/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<BusinessDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Takes no key; the record returned is the one the server picks.
        /// </summary>
        public async Task<BusinessDTO?> GetFirstAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Business/GetFirstAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<BusinessDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// GetAllFrontAsync, GetFrontAsync and GetFirstFrontAsync repeat the GetAll, Get and
        /// GetFirst calls against their own endpoints, with the same null on failure.
        /// </summary>
        public async Task<List<BusinessDTO>?> GetAllFrontAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Business/GetAllFrontAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<BusinessDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<BusinessDTO?> GetFrontAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Business/GetFrontAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<BusinessDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<BusinessDTO?> GetFirstFrontAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Business/GetFirstFrontAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<BusinessDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
