/*
 * Asks the server for the business registration status through a single GET and returns the Data
 * from its ApiResponseDTO envelope, reading the reply with case-insensitive property matching.
 */
using DBModel.DTO;
using System.Net.Http.Json;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class DeviceEnrollmentService : IDeviceEnrollmentService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;

        public DeviceEnrollmentService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        public async Task<BusinessRegistrationStatusDTO?> GetRegistrationStatusAsync()
        {
            // Every exception is caught, so a network failure, a missing endpoint or a malformed
            // body all give null, the same result as a non-success status.
            try
            {
                HttpResponseMessage authResult = await httpClient.GetAsync("api/DeviceEnrollment/RegistrationStatusAsync");
                var content = await authResult.Content.ReadAsStringAsync();

                if (authResult.IsSuccessStatusCode)
                {
                    var result = JsonSerializer.Deserialize<ApiResponseDTO<BusinessRegistrationStatusDTO>>(content, _options);
                    // Null here also covers a null envelope or one without Data.
                    return result?.Data;
                }
            }
            catch
            {
                // Return null if the endpoint doesn't exist or network is unavailable
            }

            return null;
        }
    }
}
