/*
 * Client-side gateway to the server's order API: each method turns its arguments into an HTTP
 * request under "api/Order/", reads the body as text and deserializes it into an ApiResponseDTO
 * envelope. Three patterns recur. Query and CRUD methods unwrap Data only on a success status and
 * otherwise fall back to the caller's model or null. The POS process methods deserialize the body
 * whatever the status and return the whole envelope. The print-claim methods reduce everything,
 * including exceptions, to a bool. All calls share one HttpClient and one set of deserialization
 * options, and no other state is kept between calls.
 */
using Blazored.LocalStorage;
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

#nullable disable
namespace ShareServices.ClientServices
{
    /// <summary>
    /// Stateless apart from its constructor-injected fields, so one instance can serve many calls;
    /// every relative URL depends on the injected HttpClient already having a base address.
    /// </summary>
    public class OrderService:IOrderService
    {
        HttpClient httpClient;
        /// <summary>
        /// Case-insensitive matching lets camelCase JSON from the server bind to PascalCase DTO
        /// properties; it is used only for reading, since every Serialize call below uses default
        /// options.
        /// </summary>
        JsonSerializerOptions _options;
        ILocalStorageService localStorage;
        public OrderService(HttpClient httpClient, ILocalStorageService localStorage)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            this.localStorage = localStorage;
        }

        /// <summary>
        /// Posts the whole filter/paging model and, on a success status, returns the server's copy
        /// (with results filled in). On any other status it returns the same instance that was
        /// passed in, so a failure looks like an unchanged search rather than a null.
        /// </summary>
        public async Task<GenericModel<OrderDTO>> SearchAsync(GenericModel<OrderDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/Order/SearchAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                // A success body that is empty or not JSON makes Deserialize throw JsonException;
                // a literal null body makes result null and the next line throw.
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<OrderDTO>>>(authContent, _options);
                return result.Data;
            }
            return model;
        }

        /// <summary>
        /// Same flow as SearchAsync but with the lighter OrderDTOMini rows, posted to its own
        /// endpoint.
        /// </summary>
        public async Task<GenericModel<OrderDTOMini>> SearchMiniAsync(GenericModel<OrderDTOMini> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/Order/SearchMiniAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<OrderDTOMini>>>(authContent, _options);
                return result.Data;
            }
            return model;
        }


        ////For Dash Board Page
       
        public async Task<GenericModel<OrderDTOMini>> SearchForDashBoardAsync(GenericModel<OrderDTOMini> model)
        {
            // Dashboard variant of the mini search; failure again returns the caller's model
            // unchanged.
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/Order/SearchForDashBoardAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<OrderDTOMini>>>(authContent, _options);
                return result.Data;
            }
            return model;
        }

        /// <summary>
        /// Sends the same filter model but gets back a flat list of per-status totals. Unlike the
        /// search methods it returns null on a non-success status, so callers must null-check.
        /// </summary>
        public async Task<List<OrdersTabPanelsModel>> GetOrdersAmoutByStatusAsync(GenericModel<OrderDTOMini> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/Order/GetOrdersAmoutByStatusAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<OrdersTabPanelsModel>>>(authContent, _options);
                return result.Data;
            }
            return null;
        }

        /// <summary>
        /// Counterpart of the by-status call, grouped by type instead; also returns null on
        /// failure.
        /// </summary>
        public async Task<List<OrdersTabPanelsModel>> GetOrdersAmoutByTypeAsync(GenericModel<OrderDTOMini> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/Order/GetOrdersAmoutByTypeAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<OrdersTabPanelsModel>>>(authContent, _options);
                return result.Data;
            }
            return null;
        }

        ////End For Dash Board Page

        public async Task<OrderDTO> GetAsync(Guid id)
        {
            // The Guid is formatted with its default hyphenated form, which needs no URL escaping.
            var authResult = await httpClient.GetAsync($"api/Order/GetAsync?id={id}");
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
                return result.Data;
            }
            return null;
        }
        public async Task<OrderDTO> GetLastAsync(Guid? stationId = null)
        {
            // When stationId is null, interpolating the empty Nullable yields an empty string, so
            // the request carries "stationId=" with no value.
            var authResult = await httpClient.GetAsync($"api/Order/GetLastAsync?stationId={stationId}");
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
                return result.Data;
            }
            return null;
        }

        public async Task<List<OrderDTO>> GetAllAsync()
        {
            // No parameters. The whole list is unwrapped from the envelope, and null is returned
            // on failure, which differs from an empty list.
            var authResult = await httpClient.GetAsync($"api/Order/GetAllAsync");
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<OrderDTO>>>(authContent, _options);
                return result.Data;
            }
            return null;
        }

        /// <summary>
        /// Used for both create and update as far as this client is concerned; the returned DTO is
        /// the server's version of the saved order, or null when the status is not a success.
        /// </summary>
        public async Task<OrderDTO> SaveAsync(OrderDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");

            var authResult = await httpClient.PostAsync("api/Order/SaveAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
                return result.Data;
            }
            return null;
        }
        public async Task<OrderDTO> DeleteAsync(Guid id)
        {
            // Uses HTTP DELETE with the id in the query string and returns the deleted order's
            // envelope data, or null on failure.
            var authResult = await httpClient.DeleteAsync($"api/Order/DeleteAsync?id={id}");
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
                return result.Data;
            }
            return null;
        }


        #region Process POS Order
        /// <summary>
        /// No status check here: the body is deserialized even on an error status, so the caller
        /// receives the server's error envelope with its message. A non-JSON or empty error body
        /// (for example from a proxy) throws JsonException instead.
        /// </summary>
        public async Task<ApiResponseDTO<OrderDTO>> ProcessOnlineOrderAsync(OrderDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/Order/ProcessOnlineOrderAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
            return result;
        }

        /// <summary>
        /// Same envelope-returning pattern as ProcessOnlineOrderAsync, posting the full order to
        /// the tips endpoint.
        /// </summary>
        public async Task<ApiResponseDTO<OrderDTO>> StartDeviceTipsProcessOrderAsync(OrderDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/Order/StartDeviceTipsProcessOrderAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
            return result;
        }

        public async Task<ApiResponseDTO<OrderDTO>> StartCancelProcessOrderAsync(Guid id)
        {
            // The id travels in the route path rather than the query, and passing null content
            // sends a POST with no body.
            var authResult = await httpClient.PostAsync($"api/Order/StartCancelProcessOrderAsync/{id}", null);
            var authContent = await authResult.Content.ReadAsStringAsync();
            var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
            return result;
        }

        public async Task<ApiResponseDTO<OrderDTO>> VoidOrderAsync(Guid id)
        {
            // Same shape as the cancel call: route id, empty POST, envelope returned regardless of
            // status.
            var authResult = await httpClient.PostAsync($"api/Order/VoidOrderAsync/{id}", null);
            var authContent = await authResult.Content.ReadAsStringAsync();
            var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
            return result;
        }

        /// <summary>
        /// Returns true only when the status is a success and the envelope's Result is true. A
        /// refusal from the server, a non-success status, unreadable JSON and any thrown exception
        /// (network failure, timeout) all collapse into false.
        /// </summary>
        public async Task<bool> TryClaimOrderPrintAsync(Guid id)
        {
            try
            {
                var authResult = await httpClient.PostAsync($"api/Order/TryClaimOrderPrintAsync/{id}", null);
                var authContent = await authResult.Content.ReadAsStringAsync();
                if (authResult.IsSuccessStatusCode)
                {
                    // Deserializes to the non-generic ApiResponse, since only its Result flag is
                    // needed here.
                    var result = JsonSerializer.Deserialize<DBModel.Models.ApiResponse>(authContent, _options);
                    return result?.Result ?? false;
                }
            }
            catch
            {
            }
            return false;
        }

        public async Task<bool> ReleaseOrderPrintAsync(Guid id)
        {
            try
            {
                // Mirror of TryClaimOrderPrintAsync for giving the claim back; it has the same
                // all-failures-become-false behaviour, so a false here does not say whether the
                // claim is still held.
                var authResult = await httpClient.PostAsync($"api/Order/ReleaseOrderPrintAsync/{id}", null);
                var authContent = await authResult.Content.ReadAsStringAsync();
                if (authResult.IsSuccessStatusCode)
                {
                    var result = JsonSerializer.Deserialize<DBModel.Models.ApiResponse>(authContent, _options);
                    return result?.Result ?? false;
                }
            }
            catch
            {
            }
            return false;
        }

        public async Task<bool> ReleaseKitchenPrintAsync(List<Guid> itemIds)
        {
            try
            {
                // A null or empty list short-circuits to false without any request, e.g. an order
                // with zero kitchen items sends nothing.
                if (itemIds == null || itemIds.Count == 0)
                {
                    return false;
                }
                // The Guid list is sent as a bare JSON array body, not wrapped in an object.
                var jsonString = JsonSerializer.Serialize(itemIds);
                StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                var authResult = await httpClient.PostAsync("api/Order/ReleaseKitchenPrintAsync", content);
                var authContent = await authResult.Content.ReadAsStringAsync();
                if (authResult.IsSuccessStatusCode)
                {
                    var result = JsonSerializer.Deserialize<DBModel.Models.ApiResponse>(authContent, _options);
                    return result?.Result ?? false;
                }
            }
            catch
            {
                // ignore; best-effort
            }
            return false;
        }

        /// <summary>
        /// Posts the full order to the refund endpoint and returns the envelope unchecked, like the
        /// other process methods, so a failed refund surfaces through the envelope's contents
        /// rather than a null.
        /// </summary>
        public async Task<ApiResponseDTO<OrderDTO>> RefundOrderAsync(OrderDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/Order/RefundOrderAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
            return result;
        }

        public async Task<ApiResponseDTO<OrderDTO>> StartDeleteItemProcessOrderAsync(Guid id)
        {
            // Takes only the id in the route with an empty body, like the cancel and void calls.
            var authResult = await httpClient.PostAsync($"api/Order/StartDeleteItemProcessOrderAsync/{id}", null);
            var authContent = await authResult.Content.ReadAsStringAsync();
            var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
            return result;
        }

        public async Task<ApiResponseDTO<OrderDTO>> CalculateOrderSurchargeAsync(OrderDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            // Sends the whole order so the server can compute the surcharge; the caller reads the
            // adjusted order from the returned envelope.
            var authResult = await httpClient.PostAsync("api/Order/CalculateOrderSurchargeAsync", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
            return result;
        }
        #endregion


        public async Task<OrderDTO> GetByNumberAsync(string orderNumber)
        {
            // The order number is inserted into the query string as the "number" parameter exactly
            // as given.
            var authResult = await httpClient.GetAsync($"api/Order/GetByNumberAsync?number={orderNumber}");
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
                return result.Data;
            }
            return null;
        }

        public async Task<ApiResponseDTO<OrderDTO>> ProcessOrderFromPosSystem(OrderDTO model)
        {

            // Same serialize-post-deserialize flow as ProcessOnlineOrderAsync against a separate
            // endpoint; the error envelope is returned rather than null.
            var jsonString = JsonSerializer.Serialize(model);
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/Order/ProcessOrderFromPosSystem", content);
            var authContent = await authResult.Content.ReadAsStringAsync();
            var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTO>>(authContent, _options);
            return result;
        }

        public async Task<OrderDTOMini> GetCustomerLastAsync(Guid customerId)
        {
            // Returns only the mini projection of the customer's most recent order, or null on a
            // non-success status.
            var authResult = await httpClient.GetAsync($"api/Order/GetCustomerLastAsync?customerId={customerId}");
            var authContent = await authResult.Content.ReadAsStringAsync();
            if (authResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<OrderDTOMini>>(authContent, _options);
                return result.Data;
            }
            return null;
        }
    }
}
