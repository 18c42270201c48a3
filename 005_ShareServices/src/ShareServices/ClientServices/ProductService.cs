/*
 * Client for the server's Product API, covering full product search, lookup by id or UPC, save and
 * delete, plus lighter "front" search and lookup endpoints. Each method sends JSON or query
 * parameters over the shared HttpClient and unwraps the Data of the ApiResponseDTO envelope, using
 * case-insensitive property matching. On a non-success status the two search methods return the
 * model they were given, and the single-item methods return null.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class ProductService : IProductService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;
        public ProductService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }
        /// <summary>
        /// Posts the paging and filter model and returns the server's populated copy. On failure
        /// the input model comes back unchanged, so a list page can keep its current state.
        /// </summary>
        public async Task<GenericModel<ProductDTO>> SearchAsync(GenericModel<ProductDTO> model)
        {
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            HttpResponseMessage authResult = await httpClient.PostAsync("api/Product/SearchAsync", content);
            // The body is read for every response, but it is only deserialized when the status
            // code is a success.
            var resultContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var teams = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<ProductDTO>>>(resultContent, _options).Data;
                return teams;
            }
            return model;
        }
        public async Task<ProductDTO> GetAsync(Guid id)
        {
            HttpResponseMessage authResult = await httpClient.GetAsync($"api/Product/GetAsync?id={id}");
            var result = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var response = JsonSerializer.Deserialize<ApiResponseDTO<ProductDTO>>(result, _options);
                return response.Data;
            }
            return null;
        }

        /// <summary>
        /// The UPC string is placed into the query exactly as given. A non-success status returns
        /// null, which callers can treat as not found.
        /// </summary>
        public async Task<ProductDTO> GetByUpcAsync(string upc)
        {
            HttpResponseMessage authResult = await httpClient.GetAsync($"api/Product/GetByUpcAsync?upc={upc}");
            var result = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var response = JsonSerializer.Deserialize<ApiResponseDTO<ProductDTO>>(result, _options);
                return response.Data;
            }
            return null;
        }
        /// <summary>
        /// Returns the product as saved by the server, or null if the request is rejected.
        /// </summary>
        public async Task<ProductDTO> SaveAsync(ProductDTO model)
        {
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            HttpResponseMessage authResult = await httpClient.PostAsync("api/Product/SaveAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var data = JsonSerializer.Deserialize<ApiResponseDTO<ProductDTO>>(result, _options).Data;
                return data;
            }
            return null;
        }
        /// <summary>
        /// Returns the DTO from the server's delete response, or null on a non-success status.
        /// </summary>
        public async Task<ProductDTO> DeleteAsync(Guid id)
        {
            HttpResponseMessage authResult = await httpClient.DeleteAsync($"api/Product/DeleteAsync?id={id}");
            var result = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var data = JsonSerializer.Deserialize<ApiResponseDTO<ProductDTO>>(result, _options).Data;
                return data;
            }
            return null;
        }

        /// <summary>
        /// Searches with the lighter ProductLightDTO shape from DBModel. Like SearchAsync, it
        /// returns the input model when the call fails.
        /// </summary>
        public async Task<GenericModel<DBModel.ProductLightDTO>> SearchAllFrontAsync(GenericModel<DBModel.ProductLightDTO> model)
        {
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var authResult = await httpClient.PostAsync("api/Product/SearchAllFrontAsync", content);
            var resultContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var data = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<DBModel.ProductLightDTO>>>(resultContent, _options).Data;
                return data;
            }
            return model;
        }

        /// <summary>
        /// Same id lookup as GetAsync but through the separate front endpoint. It returns null on a
        /// non-success status.
        /// </summary>
        public async Task<ProductDTO> GetFrontAsync(Guid id)
        {
            var authResult = await httpClient.GetAsync($"api/Product/GetFrontAsync?id={id}");
            var result = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var response = JsonSerializer.Deserialize<ApiResponseDTO<ProductDTO>>(result, _options);
                return response.Data;
            }
            return null;
        }
    }
}
