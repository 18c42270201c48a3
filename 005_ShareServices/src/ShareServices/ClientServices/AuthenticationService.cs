/*
 * Client-side wrapper over the server's api/accounts endpoints. Each method serializes a DTO to
 * JSON, POSTs it through the injected HttpClient, and reads the reply into ApiResponse or
 * AuthResponseDto using case-insensitive property matching. The four login methods share one
 * success path: they store the token and user id in local storage under authToken and userId, tell
 * the AuthStateProvider that a user signed in, and set the bearer header on the same HttpClient.
 * Logout undoes those steps on the same keys and the same client. Failures come back as values
 * rather than exceptions: login and register return an object carrying the exception message,
 * while the password, PIN and two-factor methods return null.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Headers;
using System.Text;
using System;
using System.Security.Principal;
using System.Text.Json;
using System.Threading.Tasks;
using System.Net.Http;
using DBModel.Models;
using DBModel.DTO;

namespace ShareServices.ClientServices
{
    public class AuthenticationService : IAuthenticationService, IBaseService
    {
        /// <summary>
        /// Assigned only in the constructor. Login and logout change its
        /// DefaultRequestHeaders.Authorization, so the change applies to every request later sent
        /// through this same HttpClient instance.
        /// </summary>
        private HttpClient _client;
        private readonly JsonSerializerOptions _options;
        private readonly AuthenticationStateProvider _authStateProvider;
        private readonly ILocalStorageService _localStorage;

        public AuthenticationService(HttpClient client,
                                    AuthenticationStateProvider authStateProvider,
                                    ILocalStorageService localStorage)
        {
            // Case-insensitive matching lets camelCase JSON from the server bind to the PascalCase
            // DTO properties. These options are used only for reading; requests are serialized
            // with default options, which keep the C# property names as they are.
            _options = new()
            {
                PropertyNameCaseInsensitive = true
            };
            _authStateProvider = authStateProvider;
            _localStorage = localStorage;

            _client = client;
        }

        public async Task<ApiResponse> Register(RegisterDTO userForRegistration)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(userForRegistration), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/register", content);
                var regContent = await registrationResult.Content.ReadAsStringAsync();
                 
                // On failure, the server's own body is parsed so that its message reaches the
                // caller. On success, the body is read but not parsed, and a bare Result = true is
                // returned.
                if (!registrationResult.IsSuccessStatusCode)
                {
                    return JsonSerializer.Deserialize<ApiResponse>(regContent, _options);
                }
                else
                {
                    var response = new ApiResponse();
                    response.Result = true;
                    return response;
                }
            }
            catch (Exception ex)
            {
                // Network errors, and a failure body that is empty or not valid JSON (Deserialize
                // throws on both), end up here and come back as Result = false with the exception
                // text.
                var result = new ApiResponse();
                result.Result = false;
                result.Message = ex.Message;
                return result;
            }       
        }

        public async Task<AuthResponseDto> Login(LoginDTO userForAuthentication)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(userForAuthentication), Encoding.UTF8, "application/json");
                var authResult = await _client.PostAsync("api/accounts/login", content);
                var authContent = await authResult.Content.ReadAsStringAsync();
                // The body is parsed before the status check so that success and failure share one
                // DTO. An empty or non-JSON body throws here and is reported through the catch
                // below.
                var result = JsonSerializer.Deserialize<AuthResponseDto>(authContent, _options);

                if (!authResult.IsSuccessStatusCode)
                    return result;

                // Storage is written before the state change is announced, because listeners may
                // call GetAuthenticationStateAsync, which reads authToken back from storage. The
                // explicit cast requires the registered provider to be Helper.AuthStateProvider.
                // The notification uses the UserName from the request, not anything from the
                // response.
                await _localStorage.SetItemAsync("authToken", result.Token);
                await _localStorage.SetItemAsync("userId", result.UserId);
                ((ShareServices.Helper.AuthStateProvider)_authStateProvider).NotifyUserAuthentication(userForAuthentication.UserName);
                // The header is set on this service's client right away, so its next request is
                // authorized without waiting for GetAuthenticationStateAsync to set it.
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", result.Token);

                return result;
            }
            catch (Exception ex)
            {
                var result = new AuthResponseDto();
                result.Result = false;
                result.Message = ex.Message;
                return result;
            }           
        }

        /// <summary>
        /// Same flow as Login, against api/accounts/LoginUserId: a non-success status returns the
        /// parsed body without touching storage, the header or the auth state.
        /// </summary>
        public async Task<AuthResponseDto> LoginUserId(LoginDTO userForAuthentication)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(userForAuthentication), Encoding.UTF8, "application/json");

                var authResult = await _client.PostAsync("api/accounts/LoginUserId", content);
                var authContent = await authResult.Content.ReadAsStringAsync();
                var result = JsonSerializer.Deserialize<AuthResponseDto>(authContent, _options);

                if (!authResult.IsSuccessStatusCode)
                    return result;

                await _localStorage.SetItemAsync("authToken", result.Token);
                await _localStorage.SetItemAsync("userId", result.UserId);
                ((ShareServices.Helper.AuthStateProvider)_authStateProvider).NotifyUserAuthentication(userForAuthentication.UserName);
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", result.Token);

                return result;
            }
            catch (Exception ex)
            {
                var result = new AuthResponseDto();
                result.Result = false;
                result.Message = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Same flow as Login, against api/accounts/logindevices. Storage keys, the notification
        /// and the header update are identical, so the most recent successful login of any kind
        /// replaces the earlier token.
        /// </summary>
        public async Task<AuthResponseDto> LoginDevices(LoginDTO userForAuthentication)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(userForAuthentication), Encoding.UTF8, "application/json");

                var authResult = await _client.PostAsync("api/accounts/logindevices", content);
                var authContent = await authResult.Content.ReadAsStringAsync();
                var result = JsonSerializer.Deserialize<AuthResponseDto>(authContent, _options);

                if (!authResult.IsSuccessStatusCode)
                    return result;

                await _localStorage.SetItemAsync("authToken", result.Token);
                await _localStorage.SetItemAsync("userId", result.UserId);
                ((ShareServices.Helper.AuthStateProvider)_authStateProvider).NotifyUserAuthentication(userForAuthentication.UserName);
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", result.Token);

                return result;
            }
            catch (Exception ex)
            {
                var result = new AuthResponseDto();
                result.Result = false;
                result.Message = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Same flow as Login, against api/accounts/loginCustomer. The stored token and user id are
        /// overwritten under the same keys that the other logins use.
        /// </summary>
        public async Task<AuthResponseDto> LoginCustomer(LoginDTO userForAuthentication)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(userForAuthentication), Encoding.UTF8, "application/json");

                var authResult = await _client.PostAsync("api/accounts/loginCustomer", content);
                var authContent = await authResult.Content.ReadAsStringAsync();

                
                var result = JsonSerializer.Deserialize<AuthResponseDto>(authContent, _options);
                if (!authResult.IsSuccessStatusCode)
                    return result;

                await _localStorage.SetItemAsync("authToken", result.Token);
                await _localStorage.SetItemAsync("userId", result.UserId);
                ((ShareServices.Helper.AuthStateProvider)_authStateProvider).NotifyUserAuthentication(userForAuthentication.UserName);
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", result.Token);

                return result;
            }
            catch (Exception ex)
            {
                var result = new AuthResponseDto();
                result.Result = false;
                result.Message = ex.Message;
                return result;
            }
        }

        public async Task Logout()
        {
            // Se avisa al servidor, pero la sesion local se cierra pase lo que pase.
            try
            {
                // Sent before any credential is cleared, so it still goes out with the current
                // bearer header. It has no body, and a non-success status is only logged.
                var authResult = await _client.PostAsync("api/accounts/logout", null);
                await authResult.Content.ReadAsStringAsync();
                if (!authResult.IsSuccessStatusCode)
                {
                    ShareLibrary.Helper.HttpFailureLog?.Invoke(
                        $"Logout: el servidor respondio {(int)authResult.StatusCode}. " +
                        "La sesion local se cierra igualmente.");
                }
            }
            catch (Exception ex)
            {
                ShareLibrary.Helper.HttpFailureLog?.Invoke(
                    $"Logout: no se pudo avisar al servidor ({ex.GetType().Name}: {ex.Message}). " +
                    "La sesion local se cierra igualmente.");
            }

            // Cleared on this client first, so nothing sent through it afterwards reuses the old
            // token, even if the storage removal below fails.
            _client.DefaultRequestHeaders.Authorization = null;

            try
            {
                await _localStorage.RemoveItemAsync("authToken");
                // La identidad del dispositivo (deviceId/deviceSecret) NO se toca aquí:
                // cerrar sesión cierra la sesión del usuario, no el enlace del equipo.
                await _localStorage.RemoveItemAsync("userId");
            }
            catch (Exception ex)
            {
                // No tragarlo: si esto falla el token sobrevive a la siguiente recarga.
                ShareLibrary.Helper.HttpFailureLog?.Invoke(
                    $"Logout: NO se pudo borrar el token local ({ex.GetType().Name}: {ex.Message}).");
            }

            // Notified last, so listeners that re-read storage find authToken already removed and
            // resolve to the anonymous state.
            try
            {
                ((ShareServices.Helper.AuthStateProvider)_authStateProvider).NotifyUserLogout();
            }
            catch (Exception)
            {
                // El token ya está borrado.
            }
        }

        /// <summary>
        /// Ping anónimo al servidor (sin tocar token ni sesión), con un timeout de 5 s.
        /// Devuelve true solo si el servidor responde con éxito.
        /// </summary>
        public async Task<bool> PingAsync()
        {
            try
            {
                // Uses a separate client that is disposed at the end of the method instead of
                // _client, so no bearer header set by a login goes with the ping, and the 5 s
                // limit does not depend on _client's settings.
                using var httpClient = new HttpClient(ShareLibrary.Helper.CreateHttpClientHandler());
                httpClient.Timeout = TimeSpan.FromSeconds(5);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var res = await httpClient.GetAsync(ShareLibrary.Helper.NormalizeUrl(ShareLibrary.Helper.SafeBaseAddress + "/api/accounts/ping"));
                await res.Content.ReadAsStringAsync();
                return res.IsSuccessStatusCode;
            }
            catch (Exception)
            {
            }
            // Reached after any exception, including the 5 s timeout, which HttpClient surfaces as
            // a cancellation exception.
            return false;
        }

        public async Task<ApiResponse> ChangePassword(RegisterDTO data)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/ChangePassword", content);
                var contentRes = await registrationResult.Content.ReadAsStringAsync();
                // The body is parsed whatever the status code, so a server-side rejection comes
                // back as the server's own ApiResponse. Null means the request threw or the body
                // could not be parsed.
                return JsonSerializer.Deserialize<ApiResponse>(contentRes, _options);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public async Task<ApiResponse> ChangePasswordCustomer(RegisterDTO data)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/ChangePasswordCustomer", content);
                var contentRes = await registrationResult.Content.ReadAsStringAsync();
                // Same as ChangePassword but against the customer endpoint; the status code is not
                // checked, so Result in the parsed body is the only success signal.
                return JsonSerializer.Deserialize<ApiResponse>(contentRes, _options);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// The Request methods that follow are read into AuthResponseDto, and their Submit
        /// counterparts into ApiResponse. Every one of them posts a RegisterDTO and returns null on
        /// any exception.
        /// </summary>
        public async Task<AuthResponseDto> RequestCustomerPasswordPIN(RegisterDTO data)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/RequestCustomerPasswordPIN", content);
                var contentRes = await registrationResult.Content.ReadAsStringAsync();
                return JsonSerializer.Deserialize<AuthResponseDto>(contentRes, _options);
            }
            catch (Exception)
            {

            }
            return null;
        }

        public async Task<ApiResponse> SubmitCustomerPasswordPIN(RegisterDTO data)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/SubmitCustomerPasswordPIN", content);
                var contentRes = await registrationResult.Content.ReadAsStringAsync();
                // Completes the step begun by RequestCustomerPasswordPIN. The outcome is whatever
                // the server writes into the ApiResponse body.
                return JsonSerializer.Deserialize<ApiResponse>(contentRes, _options);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public async Task<AuthResponseDto> RequestCustomerActivationPIN(RegisterDTO data)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/RequestCustomerActivationPIN", content);
                var contentRes = await registrationResult.Content.ReadAsStringAsync();
                // As with the other Request methods, nothing is written to storage or headers
                // here, even when the reply is an AuthResponseDto.
                return JsonSerializer.Deserialize<AuthResponseDto>(contentRes, _options);
            }
            catch (Exception)
            {

            }
            return null;
        }

        public async Task<ApiResponse> SubmitCustomerActivationPIN(RegisterDTO data)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/SubmitCustomerActivationPIN", content);
                var contentRes = await registrationResult.Content.ReadAsStringAsync();
                // Completes the step begun by RequestCustomerActivationPIN. A null return cannot
                // be told apart from a network failure or an unparseable body.
                return JsonSerializer.Deserialize<ApiResponse>(contentRes, _options);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public async Task<AuthResponseDto> RequestPasswordPIN(RegisterDTO data)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/RequestPasswordPIN", content);
                var contentRes = await registrationResult.Content.ReadAsStringAsync();
                // Non-customer counterpart of RequestCustomerPasswordPIN, posting to its own
                // endpoint.
                return JsonSerializer.Deserialize<AuthResponseDto>(contentRes, _options);
            }
            catch (Exception)
            {

            }
            return null;
        }

        public async Task<ApiResponse> SubmitPasswordPIN(RegisterDTO data)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/SubmitPasswordPIN", content);
                var contentRes = await registrationResult.Content.ReadAsStringAsync();
                // Non-customer counterpart of SubmitCustomerPasswordPIN. The status code is
                // ignored, as in every method from ChangePassword on.
                return JsonSerializer.Deserialize<ApiResponse>(contentRes, _options);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public async Task<AuthResponseDto> RequestTwoFactorAuthCode(RegisterDTO data)
        {
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
                var registrationResult = await _client.PostAsync("api/accounts/RequestTwoFactorAuthCode", content);
                var contentRes = await registrationResult.Content.ReadAsStringAsync();
                // The reply is only parsed and returned; the caller decides what to do with it,
                // because no login side effects happen here.
                return JsonSerializer.Deserialize<AuthResponseDto>(contentRes, _options);
            }
            catch (Exception)
            {

            }
            return null;
        }
    }
}
