/*
 * Client-side proxy for the server's VirtualPrinter endpoints, built like the user client. Each
 * call goes through the injected HttpClient to a relative api/VirtualPrinter path and sends DTOs
 * as JSON. It unwraps the Data of an ApiResponseDTO envelope read with case-insensitive options.
 * Every method except SearchAsync returns null on a failure status or missing Data; SearchAsync
 * returns the caller's model instead. Saving and deleting also pass through that check and return
 * a DTO. No method catches exceptions, so network or JSON errors reach the caller.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class VirtualPrinterService : IVirtualPrinterService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Used only for reading replies, so camelCase JSON from the server binds to PascalCase DTO
        /// properties; request bodies use default serializer options.
        /// </summary>
        private readonly JsonSerializerOptions _options;

        public VirtualPrinterService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        public async Task<GenericModel<VirtualPrinterDTO>?> SearchAsync(GenericModel<VirtualPrinterDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/VirtualPrinter/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<VirtualPrinterDTO>>>(content, _options);
                return result.Data;
            }

            // On a failure status the caller's own model comes back untouched, so a caller cannot
            // tell a failed search from one that changed nothing.
            return model;
        }

        /// <summary>
        /// The Guid is formatted into the query in its default "D" form: 32 hex digits in
        /// 8-4-4-4-12 hyphenated groups.
        /// </summary>
        public async Task<VirtualPrinterDTO?> GetAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/VirtualPrinter/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<VirtualPrinterDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<List<VirtualPrinterDTO>?> GetAllAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/VirtualPrinter/GetAllAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<VirtualPrinterDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// A null result means either a failure status or a success reply without Data; no error
        /// message reaches the caller.
        /// </summary>
        public async Task<VirtualPrinterDTO?> SaveAsync(VirtualPrinterDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/VirtualPrinter/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<VirtualPrinterDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// A non-null result means the server answered with a success status and sent the record in
        /// Data; null covers both failure and an empty success reply.
        /// </summary>
        public async Task<VirtualPrinterDTO?> DeleteAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/VirtualPrinter/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<VirtualPrinterDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
