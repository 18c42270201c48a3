/*
 * POSTs a GenericModel of DashboardDTO to one of two Dashboard endpoints on the injected
 * HttpClient and returns the deserialized ApiResponseDTO envelope. Neither method checks the
 * status code, so a failure reply is deserialized and returned the same way as a success. Replies
 * are read with case-insensitive property matching.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Task = System.Threading.Tasks.Task;

namespace ShareServices.ClientServices
{
    public class DashboardService : IDashboardService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;

        public DashboardService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// Returns the envelope holding a single DashboardDTO summary.
        /// </summary>
        public async Task<ApiResponseDTO<DashboardDTO>?> DashBoardSummaryAsync(GenericModel<DashboardDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Dashboard/DashBoardSummaryAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            return JsonSerializer.Deserialize<ApiResponseDTO<DashboardDTO>>(content, _options);
        }

        /// <summary>
        /// Sends the same kind of model but gets back a list of DayliOrderSummary entries in the
        /// envelope.
        /// </summary>
        public async Task<ApiResponseDTO<List<DayliOrderSummary>>?> DashBoardDayliSummaryAsync(GenericModel<DashboardDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Dashboard/DashBoardDayliSummaryAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            return JsonSerializer.Deserialize<ApiResponseDTO<List<DayliOrderSummary>>>(content, _options);
        }
    }
}
