/*
 * Outgoing HTTP pipeline step that adds the stored bearer token and the device identity headers to
 * each request, sends it over a transport shared by every instance, and reacts to the result. A
 * request still goes out when the token cannot be read or the device headers cannot be added;
 * those problems are only logged or ignored. Transport exceptions are logged with a cause
 * description from DescribeFailure and then rethrown unchanged. A 401 response triggers navigation
 * to the configured redirect path and is still returned to the caller.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using ShareLibrary;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;

namespace ShareServices.Helper
{
    public class AuthMessageHandler : DelegatingHandler
    {
        private readonly NavigationManager _navigationManager;
        private readonly ILocalStorageService _localStorage;

        public AuthMessageHandler(
            NavigationManager navigationManager,
            ILocalStorageService localStorage
            )
        {
            _navigationManager = navigationManager;
            _localStorage = localStorage;
            // Every instance reuses one shared transport. That is why Dispose is overridden
            // without calling the base, since DelegatingHandler's own disposal would also dispose
            // this inner handler.
            this.InnerHandler = ShareLibrary.Helper.SharedTransport;
        }

        protected override void Dispose(bool disposing)
        {
            // El transporte es compartido: este handler no lo libera.
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
                                                                    System.Threading.CancellationToken cancellationToken)
        {
            // Anadimos el JWT a cada request
            try
            {
                // Read from storage on every request rather than cached, so a login or logout
                // takes effect on the very next call.
                string token = await _localStorage.GetItemAsync<string>("authToken");
                // Only a null token skips the header; any other value is sent exactly as stored.
                if (token != null)
                    request.Headers.Authorization = new AuthenticationHeaderValue("bearer", token);
            }
            catch (Exception ex)
            {
                // Si no se puede leer el authToken, se registra y la peticion sigue
                // SIN cabecera Authorization.
                ShareLibrary.Helper.HttpFailureLog?.Invoke(
                    $"AuthMessageHandler: no se pudo leer authToken ({ex.GetType().Name}: {ex.Message}). " +
                    $"La peticion {request.Method} {request.RequestUri} sale SIN cabecera Authorization.");
            }

            // Identidad del dispositivo en CADA peticion (X-Device-Id + X-Device-Secret),
            // solo si hay valores y la peticion no las lleva ya.
            try
            {
                // The Contains checks keep a header that the caller already set. Headers.Add
                // throws on a value it rejects, and the catch below absorbs that.
                if (!string.IsNullOrWhiteSpace(ShareLibrary.Helper.DeviceId) && !request.Headers.Contains("X-Device-Id"))
                    request.Headers.Add("X-Device-Id", ShareLibrary.Helper.DeviceId);
                if (!string.IsNullOrWhiteSpace(ShareLibrary.Helper.DeviceSecret) && !request.Headers.Contains("X-Device-Secret"))
                    request.Headers.Add("X-Device-Secret", ShareLibrary.Helper.DeviceSecret);
            }
            catch
            {
                // Mejor salir SIN cabeceras que romper la petición.
            }

            // Diagnóstico: toda excepción que MATE una petición se registra con su tipo real.
            var startedUtc = DateTime.UtcNow;
            HttpResponseMessage response;
            try
            {
                // The start time is taken just before this call, so the elapsed time in the log
                // covers only the transport, not the header work above.
                response = await base.SendAsync(request, cancellationToken);
            }
            catch (Exception ex)
            {
                ShareLibrary.Helper.HttpFailureLog?.Invoke(
                    $"HTTP {request.Method} {request.RequestUri} -> {DescribeFailure(ex, DateTime.UtcNow - startedUtc)}");
                // A bare throw keeps the original exception and its stack for the caller after
                // logging.
                throw;
            }

            // The redirect is only a side effect: the 401 response is still returned so the caller
            // sees the status. A blank redirect path turns the redirect off.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized
                && !string.IsNullOrWhiteSpace(ShareLibrary.Helper.UnauthorizedRedirectPath))
            { _navigationManager.NavigateTo(ShareLibrary.Helper.UnauthorizedRedirectPath, forceLoad: false, replace: false); }

            return response;
        }

        // Distingue las causas enterradas bajo "TaskCanceled": un TimeoutException
        // interno es un TIMEOUT confirmado.
        private static string DescribeFailure(Exception ex, TimeSpan elapsed)
        {
            // HttpClient reports its own timeout as a TaskCanceledException, which derives from
            // OperationCanceledException, so both timeouts and real cancellations arrive here.
            if (ex is OperationCanceledException)
            {
                // Walks the whole inner-exception chain. For example, a cancellation wrapping a
                // TimeoutException after 4.96 s returns "TIMEOUT confirmado tras 5.0s: …".
                for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
                    if (inner is TimeoutException)
                        return $"TIMEOUT confirmado tras {elapsed.TotalSeconds:0.0}s: {ex.Message}";

                return $"CANCELADA tras {elapsed.TotalSeconds:0.0}s. " +
                       "Si ese tiempo coincide con el HttpClient.Timeout configurado, es un TIMEOUT (endpoint lento). " +
                       "Si es muy inferior, el HttpClient se libero con la peticion en vuelo: murio su ambito de DI " +
                       "(forceLoad, cierre de la app, scope desechado). Detalle: " + ex.Message;
            }

            // Any other failure is reported by its type name and elapsed time, for example
            // "HttpRequestException tras 0.3s: …".
            return $"{ex.GetType().Name} tras {elapsed.TotalSeconds:0.0}s: {ex.Message}";
        }
    }
}
