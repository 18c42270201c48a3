/*
 * Calls the EmailNotification API for search, single lookup, save, delete and a dashboard summary.
 * Each method deserializes the response body into an ApiResponseDTO before looking at the status
 * code. Only after that does it choose between returning Data and the fallback, which is the input
 * model for the search and null otherwise.
 */
using System.Net.Http.Json;
using System.Text.Json;
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices
{
    public class EmailNotificationService : IEmailNotificationService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;
        public EmailNotificationService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }

        public async Task<GenericModel<EmailNotificationTB>> SearchAsync(GenericModel<EmailNotificationTB> model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/EmailNotification/SearchAsync", content);
            // Parsing runs for every status, so an error response must still be valid JSON. A
            // non-JSON error body makes Deserialize throw a JsonException instead of the method
            // returning the input model.
            var result = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<EmailNotificationTB>>>(await authResult.Content.ReadAsStringAsync(), _options);

            if (authResult.IsSuccessStatusCode)
            {
                return result.Data;
            }
            return model;
        }
        public async Task<EmailNotificationTB> GetAsync(Guid id)
        {
            var authResult = await httpClient.GetAsync($"api/EmailNotification/GetAsync?id={id}");
            // An error status discards the parsed envelope and returns null, even if the server
            // put a record in Data.
            var result = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<EmailNotificationTB>>(await authResult.Content.ReadAsStringAsync(), _options);

            if (authResult.IsSuccessStatusCode)
            {
                return result.Data;
            }
            return null;
        }
        public async Task<EmailNotificationTB> SaveAsync(EmailNotificationTB model)
        {
            var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
            var authResult = await httpClient.PostAsync("api/EmailNotification/SaveAsync", content);
            var result = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<EmailNotificationTB>>(await authResult.Content.ReadAsStringAsync(), _options);

            if (authResult.IsSuccessStatusCode)
            {
                return result.Data;
            }
            return null;
        }

        /// <summary>
        /// Uses HTTP DELETE with the id as a query parameter; the parsed Data is returned only for
        /// a success status.
        /// </summary>
        public async Task<EmailNotificationTB> DeleteAsync(Guid id)
        {
            var authResult = await httpClient.DeleteAsync($"api/EmailNotification/DeleteAsync?id={id}");
            var result = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<EmailNotificationTB>>(await authResult.Content.ReadAsStringAsync(), _options);

            if (authResult.IsSuccessStatusCode)
            {
                return result.Data;
            }
            return null;
        }

        /// <summary>
        /// Declared nullable because both an error status and an empty Data yield null.
        /// DashBoardModel comes wrapped in the same ApiResponseDTO envelope as the records.
        /// </summary>
        public async Task<DashBoardModel?> GetDashBoardDataAsync()
        {
            var authResult = await httpClient.GetAsync("api/EmailNotification/GetDashBoardDataAsync");
            var result = System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<DashBoardModel>>(await authResult.Content.ReadAsStringAsync(), _options);

            if (authResult.IsSuccessStatusCode)
            {
                return result.Data;
            }
            return null;
        }


    }
}
