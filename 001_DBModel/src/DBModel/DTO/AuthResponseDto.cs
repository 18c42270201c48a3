/*
 * Authentication answer that extends ApiResponse with a token and the user id.
 */
using DBModel.Models;

namespace DBModel.DTO;

public class AuthResponseDto : ApiResponse
{
    public string Token { get; set; }
    public string UserId { get; set; }
}
