/*
 * Declares the client-side authentication contract: registration, four login variants that each
 * take a LoginDTO and yield an AuthResponseDto, logout, a ping that reports a bool, password
 * changes, and PIN and two-factor code requests.
 */
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IAuthenticationService: IBaseService
{
    Task<ApiResponse> Register(RegisterDTO userForRegistration);
    Task<AuthResponseDto> Login(LoginDTO userForAuthentication);
    Task<AuthResponseDto> LoginUserId(LoginDTO userForAuthentication);
    Task<AuthResponseDto> LoginDevices(LoginDTO userForAuthentication);
    Task<AuthResponseDto> LoginCustomer(LoginDTO userForAuthentication);
    Task Logout();
    Task<bool> PingAsync(); 
    Task<ApiResponse> ChangePassword(RegisterDTO data);
    Task<ApiResponse> ChangePasswordCustomer(RegisterDTO data);
    /// <summary>
    /// Request and Submit PIN methods come in pairs that take the same RegisterDTO; the request
    /// side returns an AuthResponseDto, the submit side an ApiResponse.
    /// </summary>
    Task<AuthResponseDto> RequestCustomerPasswordPIN(RegisterDTO data);
    Task<ApiResponse> SubmitCustomerPasswordPIN(RegisterDTO data);
    Task<AuthResponseDto> RequestCustomerActivationPIN(RegisterDTO data);
    Task<ApiResponse> SubmitCustomerActivationPIN(RegisterDTO data);
    Task<AuthResponseDto> RequestPasswordPIN(RegisterDTO data);
    Task<ApiResponse> SubmitPasswordPIN(RegisterDTO data);   
    Task<AuthResponseDto> RequestTwoFactorAuthCode(RegisterDTO data);

}
