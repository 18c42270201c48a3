using DBModel.Models;

namespace DBModel.DTO;

/// <summary>
/// Server answer: result, message and the data asked for
/// </summary>
public class ApiResponseDTO<T> : ApiResponse
{
    public T Data { get; set; }
}
