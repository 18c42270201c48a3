/*
 * Wraps the server's Category API as typed async calls over the injected HttpClient, using
 * relative URLs under api/Category, so the client's BaseAddress must be set. Searches and save
 * POST their argument as UTF-8 JSON; get, get-all and delete send only a URL. On a success status
 * the reply's ApiResponseDTO envelope is deserialized with the shared case-insensitive options and
 * its Data returned. Otherwise the single-item and list calls give null, while both search calls
 * give back the model they were passed.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class CategoryService : ICategoryService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Used only for reading replies; requests are serialized with default options and keep the
        /// C# property names.
        /// </summary>
        private readonly JsonSerializerOptions _options;

        public CategoryService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// The result on success is the server's GenericModel, a new object, not the argument.
        /// </summary>
        public async Task<GenericModel<CategoryDTO>?> SearchAsync(GenericModel<CategoryDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Category/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<CategoryDTO>>>(content, _options);
                return result.Data;
            }

            // A failed status returns the caller's model untouched.
            return model;
        }

        public async Task<CategoryDTO?> GetAsync(Guid id)
        {
            // The Guid is formatted with hyphens, for example
            // ?id=3f2504e0-4f89-11d3-9a0c-0305e82c3301, so no escaping is needed.
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Category/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<CategoryDTO>>(content, _options);
                // Null means a non-success status, a null envelope or missing Data.
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<List<CategoryDTO>?> GetAllAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Category/GetAllAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                // An empty list from the server stays an empty list; null is kept for failure.
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<CategoryDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<CategoryDTO?> SaveAsync(CategoryDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            // Returns the saved DTO from the reply, separate from the argument.
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Category/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<CategoryDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<CategoryDTO?> DeleteAsync(Guid id)
        {
            // DELETE with the id in the query string and no body.
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/Category/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<CategoryDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Same flow as SearchAsync but over CategoryLightDTO and its own endpoint; a failed status
        /// returns the argument.
        /// </summary>
        public async Task<GenericModel<CategoryLightDTO>?> SearchAllFrontAsync(GenericModel<CategoryLightDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Category/SearchAllFrontAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<CategoryLightDTO>>>(content, _options);
                return result.Data;
            }

            return model;
        }
    }
}
