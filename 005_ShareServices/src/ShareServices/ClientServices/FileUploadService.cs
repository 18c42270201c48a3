/*
 * Uploads files as multipart form data and deletes them through the FileUpload API, returning the
 * server's envelope directly. Neither method checks the status code: the body is parsed whatever
 * the status is. Any exception along the way, from the network or from JSON parsing, is caught and
 * turned into a null result.
 */
using System.Net.Http.Json;
using System.Text.Json;
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices
{
    public class FileUploadService : IFileUploadService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;
        public FileUploadService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }
        public async Task<ApiResponseDTO<AttachmentTB>> UploadFileAsync(UploadModel model)
        {
            try
            {
                // The UploadModel supplies the stream, MIME type and file name; the part is sent
                // under the form field name file.
                var fileContent = new StreamContent(model.Data);
                fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(model.ContentType);

                // Disposing the multipart content also disposes the file part added to it, after
                // the reply has been read.
                using (var content = new MultipartFormDataContent())
                {
                    content.Add(fileContent, "file", model.FileName);
                    var result = await httpClient.PostAsync("api/FileUpload/UploadFileAsync", content);
                    var resultStr = await result.Content.ReadAsStringAsync();
                    return System.Text.Json.JsonSerializer.Deserialize<ApiResponseDTO<AttachmentTB>>(resultStr, _options);
                }

            }
            catch (Exception ex)
            {
            }
            return null;
        }
        /// <summary>
        /// Sends the whole AttachmentTB as JSON in a POST, not a DELETE, and returns the parsed
        /// ApiResponse, or null on any exception.
        /// </summary>
        public async Task<ApiResponse> DeleteFileAsync(AttachmentTB model)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(model), System.Text.Encoding.UTF8, "application/json");
                var result = await httpClient.PostAsync("api/FileUpload/DeleteFileAsync", content);
                var resultStr = await result.Content.ReadAsStringAsync();
                return System.Text.Json.JsonSerializer.Deserialize<ApiResponse>(resultStr, _options);
            }
            catch (Exception ex)
            {
            }
            return null;
        }
    }
}
