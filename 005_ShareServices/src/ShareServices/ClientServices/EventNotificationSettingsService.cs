/*
 * Calls the EventNotificationSettings API. Besides search, get, save and delete, it triggers
 * notification sends and searches email and SMS notification records through the same controller.
 * Record calls unwrap ApiResponseDTO.Data, while the two send calls return the parsed ApiResponse
 * as a whole. Each method reads the body as text first and parses it only when the status code
 * signals success. On failure, searches return the criteria model passed in and the rest return
 * null.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using DBModel;
using DBModel.DTO;
using DBModel.Models;


namespace ShareServices.ClientServices
{
    public class EventNotificationSettingsService : IEventNotificationSettingsService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Case-insensitive, so a camelCase reply like {"result":true} still fills
        /// ApiResponse.Result in the send methods.
        /// </summary>
        private readonly JsonSerializerOptions _options;
        public EventNotificationSettingsService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }

        /// <summary>
        /// Falls back to the caller's own GenericModel on an error status rather than null, so a
        /// failed search never returns null. On success, Data itself may still be null.
        /// </summary>
        public async Task<GenericModel<EventNotificationSettingsDTO>> SearchAsync(GenericModel<EventNotificationSettingsDTO> model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/EventNotificationSettings/SearchAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<EventNotificationSettingsDTO>>>(result, _options);

                return response.Data;
            }
            return model;
        }
        public async Task<EventNotificationSettingsDTO> GetAsync(Guid id)
        {
            var authResult = await httpClient.GetAsync($"api/EventNotificationSettings/GetAsync?id={id}");
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<EventNotificationSettingsDTO>>(result, _options);
                return response.Data;
            }
            return null;
        }
        /// <summary>
        /// Takes no id, so the server alone picks which settings record comes back. An error status
        /// and an empty Data both give null.
        /// </summary>
        public async Task<EventNotificationSettingsDTO> GetFirstAsync()
        {
            var authResult = await httpClient.GetAsync($"api/EventNotificationSettings/GetFirstAsync");
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<EventNotificationSettingsDTO>>(result, _options);

                return response.Data;
            }
            return null;
        }
        /// <summary>
        /// Posts the DTO and returns Data from the reply. The model passed in is not modified, so
        /// on a null result the caller still holds its unsaved input.
        /// </summary>
        public async Task<EventNotificationSettingsDTO> SaveAsync(EventNotificationSettingsDTO model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/EventNotificationSettings/SaveAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<EventNotificationSettingsDTO>>(result, _options);
                return response.Data;
            }
            return null;
        }

        public async Task<EventNotificationSettingsDTO> DeleteAsync(Guid id)
        {
            var authResult = await httpClient.DeleteAsync($"api/EventNotificationSettings/DeleteAsync?id={id}");
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<EventNotificationSettingsDTO>>(result, _options);
                return response.Data;
            }
            return null;
        }
        /// <summary>
        /// Returns the whole ApiResponse instead of unwrapping it, so the caller decides from its
        /// Result. Null means a non-success status code, not a failed send reported inside a
        /// successful reply.
        /// </summary>
        public async Task<ApiResponse> SendEventNotificationAsync(EventNotificationParameters model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/EventNotificationSettings/SendEventNotificationAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                return System.Text.Json.JsonSerializer.Deserialize<ApiResponse>(result, _options);
            }
            return null;
        }
        /// <summary>
        /// A GET with no body or parameters, so what is sent is decided on the server. The reply is
        /// handled exactly as in SendEventNotificationAsync.
        /// </summary>
        public async Task<ApiResponse> SendTestNotificationAsync()
        {
            var authResult = await httpClient.GetAsync("api/EventNotificationSettings/SendTestNotificationAsync");
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                return System.Text.Json.JsonSerializer.Deserialize<ApiResponse>(result, _options);
            }
            return null;
        }
        /// <summary>
        /// Searches EmailNotificationTB records through this controller's route rather than the
        /// EmailNotification API. On an error status it likewise returns the input model.
        /// </summary>
        public async Task<GenericModel<EmailNotificationTB>> SearchEmailNotificationsAsync(GenericModel<EmailNotificationTB> model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/EventNotificationSettings/SearchEmailNotificationsAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {
                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<EmailNotificationTB>>>(result, _options);
                return response.Data;
            }
            return model;
        }
        /// <summary>
        /// Same flow for SmsNotificationTB records, posted to SearchSmsNotificationsAsync. Both
        /// search methods send the same request shape, a GenericModel of the record type.
        /// </summary>
        public async Task<GenericModel<SmsNotificationTB>> SearchSmsNotificationsAsync(GenericModel<SmsNotificationTB> model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/EventNotificationSettings/SearchSmsNotificationsAsync", content);
            var result = await authResult.Content.ReadAsStringAsync();

            if (authResult.IsSuccessStatusCode)
            {

                var response = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<SmsNotificationTB>>>(result, _options);
                return response.Data;
            }
            return model;
        }
    }
}
