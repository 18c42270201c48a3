/*
 * Uploads an UploadModel and returns the resulting AttachmentTB inside an ApiResponseDTO; deletion
 * takes that AttachmentTB back.
 */
using System.Net.Http.Json;
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using static System.Net.WebRequestMethods;

namespace ShareServices.ClientServices;

public interface IFileUploadService
{
    Task<ApiResponseDTO<AttachmentTB>> UploadFileAsync(UploadModel model);
    Task<ApiResponse> DeleteFileAsync(AttachmentTB data);
}
