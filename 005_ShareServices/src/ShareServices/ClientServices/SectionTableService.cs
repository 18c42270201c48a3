/*
 * Typed client for the section table endpoints under api/SectionTable, sending relative paths
 * through the injected HttpClient. Every method follows the same sequence: send one request, read
 * the body as a string, and deserialize the ApiResponseDTO envelope only on a success status. A
 * failed status gives null, except in SearchAsync, which returns the model it was given. No
 * exception handling is done here, so network and JSON errors surface to the caller.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class SectionTableService : ISectionTableService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Created once per instance and reused for every response, so that server JSON in
        /// camelCase maps onto the DTO properties.
        /// </summary>
        private readonly JsonSerializerOptions _options;

        public SectionTableService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// Posts the whole GenericModel as JSON and returns the GenericModel found in the
        /// response's Data. If the status is not a success, the caller receives its own argument
        /// back.
        /// </summary>
        public async Task<GenericModel<SectionTableDTO>?> SearchAsync(GenericModel<SectionTableDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/SectionTable/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<SectionTableDTO>>>(content, _options);
                return result.Data;
            }

            return model;
        }

        public async Task<SectionTableDTO?> GetAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/SectionTable/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<SectionTableDTO>>(content, _options);
                // A missing envelope (result is null) and an envelope without Data both fall
                // through to the final null.
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<List<SectionTableDTO>?> GetAllAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/SectionTable/GetAllAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<SectionTableDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Serializes the DTO with default options and returns the saved entity from Data; the
        /// passed object is left as it was.
        /// </summary>
        public async Task<SectionTableDTO?> SaveAsync(SectionTableDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/SectionTable/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<SectionTableDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<SectionTableDTO?> DeleteAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/SectionTable/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<SectionTableDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Lists the section tables under the parent id given. The Guid is written into the query
        /// in its standard hyphenated form. Null means a failed call or a missing Data; an empty
        /// list means the server returned none.
        /// </summary>
        public async Task<List<SectionTableDTO>?> GetAllByParentAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/SectionTable/GetAllByParentAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<SectionTableDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
