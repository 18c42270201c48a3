/*
 * Builds the Blazor authentication state from the JWT kept in local storage under authToken, and
 * lets login and logout code push state changes directly. GetAuthenticationStateAsync turns the
 * token's payload into claims through JwtParser. NotifyUserAuthentication publishes a principal
 * that holds only a name claim, and NotifyUserLogout publishes the shared anonymous state.
 * JwtParser decodes the middle, base64url-encoded segment of the token into claims.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using System.Net.Http;

namespace ShareServices.Helper
{
    public class AuthStateProvider : AuthenticationStateProvider
    {
        private readonly HttpClient _httpClient;
        private readonly ILocalStorageService _localStorage;
        /// <summary>
        /// Built once and reused. Its identity has no authentication type, so IsAuthenticated is
        /// false.
        /// </summary>
        private readonly AuthenticationState _anonymous;
        public AuthStateProvider(HttpClient _httpClient,
                              ILocalStorageService localStorage)
        {
            this._httpClient = _httpClient;
            _localStorage = localStorage;
            _anonymous = new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
        }
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var token = await _localStorage.GetItemAsync<string>("authToken");
            // A missing or blank token means anonymous, and no parsing is attempted.
            if (string.IsNullOrWhiteSpace(token))
                return _anonymous;
            
            // Side effect: each time the state is queried, the injected HttpClient also gets the
            // bearer header.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", token);

            // The non-empty authentication type "jwtAuthType" is what makes this identity count as
            // authenticated.
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(JwtParser.ParseClaimsFromJwt(token), "jwtAuthType")));
        }

        public void NotifyUserAuthentication(string email)
        {
            // The claim type is the standard name URI (ClaimTypes.Name), so Identity.Name returns
            // the given value.
            var authenticatedUser = new ClaimsPrincipal(new ClaimsIdentity(new[] {
            new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", email) }, "jwtAuthType"));

            var authState = Task.FromResult(new AuthenticationState(authenticatedUser));

            NotifyAuthenticationStateChanged(authState);
        }
        public void NotifyUserLogout()
        {
            var authState = Task.FromResult(_anonymous);
            NotifyAuthenticationStateChanged(authState);
        }
    }
    public static class JwtParser
    {
        public static IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
        {
            var claims = new List<Claim>();
            // Index 1 is the payload in header.payload.signature. A string with no dot throws
            // IndexOutOfRangeException here.
            var payload = jwt.Split('.')[1];
            var jsonBytes = ParseBase64WithoutPadding(payload);
            var keyValuePairs = JsonSerializer.Deserialize<Dictionary<string, object>>(jsonBytes);
            // Values arrive as JsonElement, whose ToString gives the plain text for JSON strings
            // and the raw JSON otherwise. So a numeric exp becomes its digits, and an array
            // becomes one claim holding the bracketed text.
            claims.AddRange(keyValuePairs.Select(kvp => new Claim(kvp.Key, kvp.Value.ToString())));
            return claims;
        }

        private static byte[] ParseBase64WithoutPadding(string base64)
        {
            // Maps the base64url alphabet back to standard base64.
            base64 = base64.Replace('-', '+').Replace('_', '/');
            // Restores the padding that base64url drops. For example, a 10-character segment has
            // remainder 2 and gains "==" to reach 12; remainder 3 gains "=", and remainder 0 needs
            // none.
            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
            }
            return Convert.FromBase64String(base64);
        }
    }
}
