/*
 * Calls the DiscountModule API over the injected HttpClient. Writes and searches post the model as
 * UTF-8 JSON, while reads and deletes pass an id or a code in the query string. Each method checks
 * the status before parsing and unwraps ApiResponseDTO.Data on success. Otherwise it returns the
 * search model it was given, or null.
 */
using System.Net.Http.Json;
using System.Text.Json;
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices
{
    public class DiscountModuleService : IDiscountModuleService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Shared by every method; it is built once per service instance, so the same options
        /// object is reused across calls.
        /// </summary>
        private readonly JsonSerializerOptions _options;
        public DiscountModuleService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }

        /// <summary>
        /// Returns the server-filled GenericModel on success and the very object passed in on
        /// failure, so a caller comparing references can detect the fallback.
        /// </summary>
        public async Task<GenericModel<DiscountModuleDTO>> SearchAsync(GenericModel<DiscountModuleDTO> model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/DiscountModule/SearchAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<DiscountModuleDTO>>>(result, _options);

                return response.Data;
            }
            return model;
        }
        public async Task<DiscountModuleDTO> GetAsync(Guid id)
        {
            var authResult = await httpClient.GetAsync($"api/DiscountModule/GetAsync?id={id}");
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DiscountModuleDTO>>(result, _options);

                return response.Data;
            }
            return null;
        }
        /// <summary>
        /// Sends the code as the code query parameter; for example, ABC10 becomes
        /// api/DiscountModule/GetByCodeAsync?code=ABC10. An empty Data and an error status both
        /// come back as null.
        /// </summary>
        public async Task<DiscountModuleDTO> GetByCodeAsync(string code)
        {
            var authResult = await httpClient.GetAsync($"api/DiscountModule/GetByCodeAsync?code={code}");
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DiscountModuleDTO>>(result, _options);

                return response.Data;
            }
            return null;
        }
        /// <summary>
        /// Posts the whole DTO and returns the server's version from the envelope. An error status
        /// gives null, so callers must null-check before using the result.
        /// </summary>
        public async Task<DiscountModuleDTO> SaveAsync(DiscountModuleDTO model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/DiscountModule/SaveAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DiscountModuleDTO>>(result, _options);

                return response.Data;
            }
            return null;
        }

        /// <summary>
        /// Issues an HTTP DELETE with no body; the record the server sends back, if any, arrives in
        /// Data.
        /// </summary>
        public async Task<DiscountModuleDTO> DeleteAsync(Guid id)
        {
            var authResult = await httpClient.DeleteAsync($"api/DiscountModule/DeleteAsync?id={id}");
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DiscountModuleDTO>>(result, _options);

                return response.Data;
            }
            return null;
        }
    }
}
