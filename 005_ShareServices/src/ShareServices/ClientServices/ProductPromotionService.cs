/*
 * Client for the server's ProductPromotion API, covering promotion search, lookup, save and
 * delete, plus an audit log. Each method serializes its argument as JSON, or puts it in the query
 * string, calls an endpoint over the shared HttpClient, and unwraps the Data property of the
 * ApiResponseDTO envelope. Case-insensitive JSON options bind camelCase responses. On a
 * non-success status the two search methods hand back the model they were given, and all other
 * methods return null.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class ProductPromotionService : IProductPromotionService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;

        public ProductPromotionService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            // Case-insensitive matching lets camelCase JSON from the server bind to the DTO's
            // PascalCase properties.
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }

        /// <summary>
        /// Posts the search model and returns the server's filled-in copy. On failure it returns
        /// the same model unchanged, so callers always get a non-null result to bind to.
        /// </summary>
        public async Task<GenericModel<ProductPromotionDTO>> SearchAsync(GenericModel<ProductPromotionDTO> model)
        {
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var result = await httpClient.PostAsync("api/ProductPromotion/SearchAsync", content);
            // The body is read before the status check, so it is read for both success and failure
            // responses, but it is only parsed on success.
            var jsonString = await result.Content.ReadAsStringAsync();
            if (result.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<ProductPromotionDTO>>>(jsonString, _options).Data;
            }
            return model;
        }

        public async Task<ProductPromotionDTO> GetAsync(Guid id)
        {
            var result = await httpClient.GetAsync($"api/ProductPromotion/GetAsync?id={id}");
            var jsonString = await result.Content.ReadAsStringAsync();
            if (result.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<ApiResponseDTO<ProductPromotionDTO>>(jsonString, _options).Data;
            }
            return null;
        }

        /// <summary>
        /// Asks for the one active promotion tied to a trigger string. The trigger is placed in the
        /// query string exactly as given.
        /// </summary>
        public async Task<ProductPromotionDTO> GetActiveForTriggerAsync(string trigger, Guid? customerId = null)
        {
            var url = "api/ProductPromotion/GetActiveForTriggerAsync?trigger=" + trigger;
            // The customerId parameter is added only when one is supplied; for example trigger "X"
            // with a customer gives "?trigger=X&customerId=<guid>".
            if (customerId.HasValue) url += $"&customerId={customerId}";
            var result = await httpClient.GetAsync(url);
            var jsonString = await result.Content.ReadAsStringAsync();
            if (result.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<ApiResponseDTO<ProductPromotionDTO>>(jsonString, _options).Data;
            }
            return null;
        }

        /// <summary>
        /// Unlike SearchAsync, a failure here returns null, so callers must check before reading
        /// the result.
        /// </summary>
        public async Task<GenericModel<ProductPromotionDTO>> GetActivePromotionsAsync(GenericModel<ProductPromotionDTO> model)
        {
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var result = await httpClient.PostAsync("api/ProductPromotion/GetActivePromotionsAsync", content);
            var jsonString = await result.Content.ReadAsStringAsync();
            if (result.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<ProductPromotionDTO>>>(jsonString, _options).Data;
            }
            return null;
        }

        /// <summary>
        /// Same request shape as GetActivePromotionsAsync but a separate endpoint for the
        /// quantity-based promotion set. It also returns null on failure.
        /// </summary>
        public async Task<GenericModel<ProductPromotionDTO>> GetActiveQtyPromotionsAsync(GenericModel<ProductPromotionDTO> model)
        {
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var result = await httpClient.PostAsync("api/ProductPromotion/GetActiveQtyPromotionsAsync", content);
            var jsonString = await result.Content.ReadAsStringAsync();
            if (result.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<ProductPromotionDTO>>>(jsonString, _options).Data;
            }
            return null;
        }

        /// <summary>
        /// Posts the promotion and returns the server's copy from the envelope, or null if the save
        /// is rejected.
        /// </summary>
        public async Task<ProductPromotionDTO> SaveAsync(ProductPromotionDTO model)
        {
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var result = await httpClient.PostAsync("api/ProductPromotion/SaveAsync", content);
            var jsonString = await result.Content.ReadAsStringAsync();
            if (result.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<ApiResponseDTO<ProductPromotionDTO>>(jsonString, _options).Data;
            }
            return null;
        }

        /// <summary>
        /// Returns the DTO that the server reports for the deleted id, or null on a non-success
        /// status.
        /// </summary>
        public async Task<ProductPromotionDTO> DeleteAsync(Guid id)
        {
            var result = await httpClient.DeleteAsync($"api/ProductPromotion/DeleteAsync?id={id}");
            var jsonString = await result.Content.ReadAsStringAsync();
            if (result.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<ApiResponseDTO<ProductPromotionDTO>>(jsonString, _options).Data;
            }
            return null;
        }

        // ===================== Promotion Audit Log =====================

        public async Task<ProductPromotionLogDTO> LogAsync(ProductPromotionLogDTO log)
        {
            // Posts one audit entry for a promotion and returns the stored entry as the server
            // echoes it, or null on failure.
            var json = JsonSerializer.Serialize(log);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var result = await httpClient.PostAsync("api/ProductPromotion/LogAsync", content);
            var jsonString = await result.Content.ReadAsStringAsync();
            if (result.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<ApiResponseDTO<ProductPromotionLogDTO>>(jsonString, _options).Data;
            }
            return null;
        }

        /// <summary>
        /// Like SearchAsync, a failed log search returns the caller's model unchanged instead of
        /// null.
        /// </summary>
        public async Task<GenericModel<ProductPromotionLogDTO>> SearchLogsAsync(GenericModel<ProductPromotionLogDTO> model)
        {
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var result = await httpClient.PostAsync("api/ProductPromotion/SearchLogsAsync", content);
            var jsonString = await result.Content.ReadAsStringAsync();
            if (result.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<ProductPromotionLogDTO>>>(jsonString, _options).Data;
            }
            return model;
        }
    }
}
