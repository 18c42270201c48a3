/*
 * Calls a server's PaymentGateway REST endpoints over HTTP and turns the JSON replies into DTOs.
 * The settings methods (get by id, get all, save, delete, get first, get first full) send through
 * the injected HttpClient. Each returns the Data of an ApiResponseDTO envelope on a success status
 * and null otherwise. The transaction, device and cancel methods each build a short-lived
 * HttpClient over the shared AuthMessageHandler, copying only the injected client's base address
 * and setting a four-minute timeout. Apart from the cancel call, they deserialize the reply
 * whatever its status code. Every response is read with one case-insensitive options object, while
 * request bodies are serialized with default options.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using ShareLibrary;
using ShareServices.Helper;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class PaymentGatewayService : IPaymentGatewayService
    {
        /// <summary>
        /// Supplies the base address for every call. Settings methods send through it directly,
        /// while the other methods copy only its BaseAddress, not its timeout or default headers.
        /// </summary>
        private readonly HttpClient httpClient;
        /// <summary>
        /// Case-insensitive matching lets camelCase JSON bind to PascalCase DTO properties. It is
        /// used only when reading responses, never when writing request bodies.
        /// </summary>
        readonly JsonSerializerOptions _options;
        /// <summary>
        /// Every per-call client wraps this handler. Those clients are built with disposeHandler
        /// set to false, so disposing them at the end of each method leaves the handler usable for
        /// the next call.
        /// </summary>
        readonly AuthMessageHandler authHandler;

        /// <summary>
        /// The options are built once here and reused by every call, which lets System.Text.Json
        /// reuse its cached type metadata.
        /// </summary>
        public PaymentGatewayService(HttpClient httpClient, AuthMessageHandler authHandler)
        {
            this.httpClient = httpClient;
            this.authHandler = authHandler;
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }
        /// <summary>
        /// The body is read before the status is checked. On success the envelope's Data is
        /// returned, and it may itself be null. Any other status returns null, so a caller cannot
        /// tell a missing record from a failed request.
        /// </summary>
        public async Task<PaymentGatewaySettingsDTO> GetAsync(Guid id)
        {
            // The Guid is written in its default hyphenated form, which needs no URL escaping in
            // the query string.
            var credentialTest = await httpClient.GetAsync($"api/PaymentGateway/GetAsync?id={id}");
            var result = await credentialTest.Content.ReadAsStringAsync();

            if (credentialTest.IsSuccessStatusCode)
            {

                var response = JsonSerializer.Deserialize<ApiResponseDTO<PaymentGatewaySettingsDTO>>(result, _options);
                var data = response.Data;
                return data;
            }
            return null;
        }
        /// <summary>
        /// Same success-or-null pattern as GetAsync. A non-success status gives null rather than an
        /// empty list.
        /// </summary>
        public async Task<List<PaymentGatewaySettingsDTO>> GetAllAsync()
        {
            var credentialTest = await httpClient.GetAsync($"api/PaymentGateway/GetAllAsync");
            var result = await credentialTest.Content.ReadAsStringAsync();

            if (credentialTest.IsSuccessStatusCode)
            {

                var response = JsonSerializer.Deserialize<ApiResponseDTO<List<PaymentGatewaySettingsDTO>>>(result, _options);
                var data = response.Data;
                return data;
            }
            return null;
        }
        /// <summary>
        /// Posts the whole model and returns the settings object carried in the reply envelope. A
        /// non-success status gives null.
        /// </summary>
        public async Task<PaymentGatewaySettingsDTO> SaveAsync(PaymentGatewaySettingsDTO model)
        {
            // Default serializer options write property names exactly as declared in C#, unlike
            // the case-insensitive reading of replies.
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var credentialTest = await httpClient.PostAsync($"api/PaymentGateway/SaveAsync", json);
            var result = await credentialTest.Content.ReadAsStringAsync();

            if (credentialTest.IsSuccessStatusCode)
            {
                var response = JsonSerializer.Deserialize<ApiResponseDTO<PaymentGatewaySettingsDTO>>(result, _options);
                var data = response.Data;
                return data;
            }
            return null;
        }
        /// <summary>
        /// Follows the success-or-null pattern and returns whatever settings object the envelope
        /// carries for the deleted id.
        /// </summary>
        public async Task<PaymentGatewaySettingsDTO> DeleteAsync(Guid id)
        {
            var credentialTest = await httpClient.DeleteAsync($"api/PaymentGateway/DeleteAsync?id={id}");
            var result = await credentialTest.Content.ReadAsStringAsync();

            if (credentialTest.IsSuccessStatusCode)
            {
                var response = JsonSerializer.Deserialize<ApiResponseDTO<PaymentGatewaySettingsDTO>>(result, _options);
                var data = response.Data;
                return data;
            }
            return null;

        }
        /// <summary>
        /// Differs from GetFirstFullAsync only in the endpoint path. Both return null on a
        /// non-success status.
        /// </summary>
        public async Task<PaymentGatewaySettingsDTO> GetFirstAsync()
        {
            var credentialTest = await httpClient.GetAsync($"api/PaymentGateway/GetFirstAsync");
            var result = await credentialTest.Content.ReadAsStringAsync();

            if (credentialTest.IsSuccessStatusCode)
            {
                var response = JsonSerializer.Deserialize<ApiResponseDTO<PaymentGatewaySettingsDTO>>(result, _options);
                var data = response.Data;
                return data;
            }
            return null;
        }
        public async Task<PaymentGatewaySettingsDTO> GetFirstFullAsync()
        {
            var credentialTest = await httpClient.GetAsync($"api/PaymentGateway/GetFirstFullAsync");
            var result = await credentialTest.Content.ReadAsStringAsync();

            if (credentialTest.IsSuccessStatusCode)
            {
                var response = JsonSerializer.Deserialize<ApiResponseDTO<PaymentGatewaySettingsDTO>>(result, _options);
                var data = response.Data;
                return data;
            }
            return null;
        }
        /// <summary>
        /// Returns true only when the status is a success and the server's ApiResponse reports
        /// Result as true.
        /// </summary>
        public async Task<bool> Api_CredentialsTest()
        {
            // A POST with null content sends a request with no body.
            var credentialTest = await httpClient.PostAsync($"api/PaymentGateway/Api_CredentialsTest", null);
            var result = await credentialTest.Content.ReadAsStringAsync();

            // The && short-circuits, so a failed status returns false without parsing the body.
            return credentialTest.IsSuccessStatusCode && JsonSerializer.Deserialize<ApiResponse>(result, _options).Result;
        }
        /// <summary>
        /// A dedicated client lets this call carry its own timeout. The shared client's Timeout
        /// cannot be changed once it has sent a request.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Api_Sale(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            // If no reply arrives within four minutes, the call throws TaskCanceledException to
            // the caller.
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Api_Sale", json);
            var result = await response.Content.ReadAsStringAsync();
            // Deserialized whatever the status code, so a failure reaches the caller as whatever
            // envelope the server put in the error body. A body that is not JSON throws
            // JsonException instead.
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }
        /// <summary>
        /// Same per-call client, timeout and status-blind deserialization as Api_Sale. Only the
        /// endpoint path differs.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Api_Surcharge(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Api_Surcharge", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }
        /// <summary>
        /// Follows the Api_Sale pattern against the Api_Refund endpoint.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Api_Refund(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Api_Refund", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }
        /// <summary>
        /// Follows the Api_Sale pattern against the Api_VoidSale endpoint.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Api_VoidSale(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Api_VoidSale", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }
        /// <summary>
        /// Follows the Api_Sale pattern against the Api_PartialRefund endpoint. Any partial amount
        /// travels inside the posted model.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Api_PartialRefund(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Api_PartialRefund", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }
        /// <summary>
        /// Follows the Api_Sale pattern against the Api_Adjust endpoint.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Api_Adjust(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Api_Adjust", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }

        /// <summary>
        /// Same request shape as the Api_ methods but under the Device_ routes. The four-minute
        /// timeout bounds how long the caller waits for the server's reply.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Device_Sale(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Device_Sale", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }
        /// <summary>
        /// Follows the Device_Sale pattern against the Device_Adjust endpoint.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Device_Adjust(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Device_Adjust", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }

        /// <summary>
        /// Sends the terminal settings entity itself as the body and reads a
        /// DevicePingModelResponse envelope rather than an order payment.
        /// </summary>
        public async Task<ApiResponseDTO<DevicePingModelResponse>> Device_Ping(PosTerminalSettingsTB model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Device_Ping", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<DevicePingModelResponse>>(result, _options);
            return returnResponse;
        }
        /// <summary>
        /// Returns only the Result flag of the ApiResponse, read whatever the status code. A body
        /// that does not deserialize to an object throws rather than returning false.
        /// </summary>
        public async Task<bool> Device_Disconnect(PosTerminalSettingsTB model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Device_Disconnect", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponse>(result, _options);
            return returnResponse.Result;
        }
        /// <summary>
        /// Returns nothing on success. On any non-success status it throws
        /// InvalidOperationException carrying the raw response text, so callers have to catch it to
        /// learn of a failure.
        /// </summary>
        public async Task Device_CancelSale(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Device_CancelSale", json);
            // The body is read before the status check so that its text can be put into the
            // exception message.
            string result = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                return;
            }
            throw new InvalidOperationException("Device_CancelSale Failed: " + result);
        }
        /// <summary>
        /// Follows the Device_Sale pattern against the Device_Refund endpoint, returning the
        /// envelope whatever the status.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Device_Refund(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Device_Refund", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }
        /// <summary>
        /// Follows the Device_Sale pattern against the Device_Void endpoint. As with the other
        /// device calls, a timeout surfaces as TaskCanceledException.
        /// </summary>
        public async Task<ApiResponseDTO<OrderPaymentModel>> Device_Void(OrderPaymentModel model)
        {
            using var client = new HttpClient(authHandler, false) { BaseAddress = httpClient.BaseAddress };
            client.Timeout = TimeSpan.FromMinutes(4);
            var json = new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json");
            var response = await client.PostAsync($"api/PaymentGateway/Device_Void", json);
            var result = await response.Content.ReadAsStringAsync();
            var returnResponse = JsonSerializer.Deserialize<ApiResponseDTO<OrderPaymentModel>>(result, _options);
            return returnResponse;
        }
    }
}
