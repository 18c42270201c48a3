/*
 * Acts as the startup router for a station: it shows only a loading spinner while FetchData runs a
 * fixed chain of checks and then hard-navigates to the page that fits the station's state. The
 * chain goes through station settings and backend ping, server URL recovery, device registration,
 * device or user login, role selection and employee shift, and any failed step ends the chain with
 * a redirect. The steps share stationSettings, currentUser and the single stored
 * user-authentication record, so their order matters: device registration reads the settings that
 * CheckStationSettings loads. Notification events are hooked on initialization and unhooked in
 * Dispose.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;

using MudBlazor;

using Pos.Components.Components;
using Pos.Components.Layout;
using Pos.Helper;
using Pos.Services;

using ShareServices.ClientServices;

using static MudBlazor.Icons;

namespace Pos.Components.Pages
{
    /// <summary>
    /// Served at the application root with the blank layout, so every fresh start and every hard
    /// reload to "./" runs this routing chain again.
    /// </summary>
    [Layout(typeof(BlankLayout))]
    [Route("/")]
    public class Home : ComponentBase, IDisposable
    {
        #region [ PARAMETERS ]
        [CascadingParameter]
        public BlankLayout layout { get; set; }

        [Inject] private IDialogService dialogService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }

        [Inject] private ILanguageContainerService languageContainerService { get; set; }

        [Inject] private ISnackbar snackbar { get; set; }
        [Inject] IConfiguration config { get; set; }

        
        [Inject] public IStationSettingsService stationSettingsService { get; set; }

        /// <summary>
        /// Null until CheckStationSettings loads it; later steps read ModuleType and Name from it,
        /// so they can only run after that check has returned Ok.
        /// </summary>
        StationSettingsTB stationSettings { get; set; }
        [Inject] public IUserAuthenticationService userAuthenticationService { get; set; }

        [Inject] public IAuthenticationService authenticationService { get; set; }
        [Inject] ShareServices.ClientServices.INotificationService notificationService { get; set; }

        [Inject] IDeviceRegistrationService deviceRegistrationService { get; set; }
        [Inject] IEnrollmentService enrollmentService { get; set; }
        [Inject] ISignalRNotificationsService signalRNotificationsService { get; set; }

        /// <summary>
        /// Built and sent for registration by CheckDeviceRegistration on each startup pass.
        /// </summary>
        DeviceRegistrationTB deviceRegistrated { get; set; }

        [Inject] IBusinessService businessService { get; set; }
        BusinessDTO data { get; set; }
        [Inject] IUserService userService { get; set; }        

        /// <summary>
        /// Filled lazily by CheckUserRole through ??=, so the user is fetched at most once for each
        /// instance of this page.
        /// </summary>
        UserDTO currentUser { get; set; }

        [Inject] ICheckPermissionsService checkPermissionsService { get; set; }

        [Inject] ShareServices.ClientServices.IShiftEmployeeService shiftEmployeeService { get; set; }
        [Inject] private IShiftDrawerService shiftDrawerService { get; set; }


        #endregion

        #region [ INITIALIZE COMPONENT ]
        /// <summary>
        /// The handlers are attached before StartUpReady is called and detached in Dispose; the
        /// routing chain then runs before the base initialization completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            this.notificationService.OnNavigationManager += NotificationService_OnNavigationManager;
            this.notificationService.OnDeviceRegistrationError += NotificationService_OnDeviceRegistrationError;
            this.notificationService.StartUpReady();
            await FetchData();
            await base.OnInitializedAsync();
        }
      

        private void NotificationService_OnDeviceRegistrationError()
        {
            this.NonDeviceRegistration();
        }

        /// <summary>
        /// forceLoad is true, so the target page is loaded with a full reload rather than
        /// client-side routing.
        /// </summary>
        private void NotificationService_OnNavigationManager(string url)
        {
            this.navigationManager.NavigateTo(url, true);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Each branch that navigates also returns, so exactly one redirect comes from a pass.
        /// Example: a KIOSK station passes the ping and registration, logs in with the device
        /// account, passes CheckUserLogin with the stored device user and goes to ./kiosk without
        /// role or shift checks.
        /// </summary>
        private async Task FetchData()
        {
            try
            {
                var stationCheck = await this.CheckStationSettings();
                // Only an unreachable backend tries recovery; if recovery starts a reload the
                // chain stops, and otherwise the non-Ok status falls through to connection
                // settings.
                if (stationCheck == StationCheck.Unreachable &&
                    await this.TryRecoverServerAsync())
                {
                    return;
                }
                if (stationCheck != StationCheck.Ok)
                {
                    this.navigationManager.NavigateTo("./connectionsettingsmain", true);
                    return;
                }

                // With no device secret, adoption is started but not awaited, so the chain
                // continues at once without its result.
                if (string.IsNullOrWhiteSpace(ShareLibrary.Helper.DeviceSecret))
                {
                    this.enrollmentService.TryAdoptAsync();
                }

                // Defaults a missing module type to POS; CheckDeviceRegistration reads
                // ModuleType.Value, which would throw on null.
                stationSettings.ModuleType = this.stationSettings.ModuleType ?? LicenseModuleType.POS;
                if (!await this.CheckDeviceRegistration())
                {
                    await this.NonDeviceRegistration();
                    return;
                }

                // For these three module types, a device-account login replaces the stored
                // credentials before the normal login check. Its boolean result is ignored here,
                // so a failed device login only shows up when CheckUserLogin fails and the station
                // is sent to ./login.
                switch (stationSettings.ModuleType)
                {
                    case LicenseModuleType.KIOSK:
                    case LicenseModuleType.ORDERSQUEUE:
                    case LicenseModuleType.ORDERSMONITOR:
                        await this.LoginDeviceUser();
                        break;
                }

                if (!await this.CheckUserLogin())
                {
                    this.navigationManager.NavigateTo("./login", true);
                    return;
                }

                // Once logged in, these three types leave right away; the role and shift checks
                // below apply only to the other module types.
                switch (stationSettings.ModuleType)
                {
                    case LicenseModuleType.KIOSK:
                        this.navigationManager.NavigateTo("./kiosk", true);
                        return;
                    case LicenseModuleType.ORDERSQUEUE:
                        this.navigationManager.NavigateTo("./adsmanager", true);
                        return;
                    case LicenseModuleType.ORDERSMONITOR:
                        this.navigationManager.NavigateTo("./ordersmonitor", true);
                        return;
                }

                if (!await this.CheckUserRole())
                {
                    this.navigationManager.NavigateTo("./logout", true);
                    return;
                }

                // KDS stations need a valid role but skip the employee shift check.
                if (stationSettings.ModuleType == LicenseModuleType.KDS)
                {
                    this.navigationManager.NavigateTo("./kds", true);
                    return;
                }

                if (!await this.shiftDrawerService.CheckEmployeeShift(false))
                {
                    this.navigationManager.NavigateTo("./logout", true);
                    return;
                }
                // RESTAURANT goes to the main board; every other remaining type, including the POS
                // default, goes to the POS screen.
                if (stationSettings.ModuleType == LicenseModuleType.RESTAURANT)
                {
                    this.navigationManager.NavigateTo("./mainboard", true);
                    return;
                }
                this.navigationManager.NavigateTo("./posscreen", true);
                return;

            }
            catch (Exception ex)
            {
                // Any exception from the chain is logged with its message and sends the station to
                // connection settings, the same place as a failed settings check.
                PosLog.Warn("Home: fallo el inicio. " + ex.Message);
                this.navigationManager.NavigateTo("./connectionsettingsmain", true);
                return;
            }
            finally
            {
                // Runs after every exit, including the navigation paths, so the component
                // re-renders even while the page is leaving.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Re-authenticates the stored user on each start and saves the returned token and UserId.
        /// It returns false when no record is stored, the login result is null or not true, saving
        /// yields null, or anything throws.
        /// </summary>
        private async Task<bool> CheckUserLogin()
        {
            try
            {
                var userAuth = await this.userAuthenticationService.GetFirstAsync();
                if (userAuth is null)
                {
                    return false;
                }
                var loginData = new LoginDTO()
                {
                    UserId = userAuth.UserId,
                };
                var response = await this.authenticationService.LoginDevices(loginData);
                // The null-conditional comparison treats a null response the same as a refused
                // login.
                if (response?.Result == true)
                {
                    userAuth.Token = response.Token;
                    userAuth.UserId = response.UserId;
                    userAuth = await this.userAuthenticationService.SaveAsync(userAuth);
                    if (userAuth is not null)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }
        /// <summary>
        /// Unlike CheckUserLogin, this creates a new record when none is stored and logs in under
        /// the fixed device account id, so later steps find credentials to use.
        /// </summary>
        private async Task<bool> LoginDeviceUser()
        {
            try
            {
                var userAuth = await this.userAuthenticationService.GetFirstAsync() ?? new UserAuthenticationTB();
                var loginData = new LoginDTO()
                {
                    UserId = "systemDeviceId",
                };
                var response = await this.authenticationService.LoginDevices(loginData);
                if (response?.Result == true)
                {
                    userAuth.Token = response.Token;
                    userAuth.UserId = response.UserId;
                    userAuth = await this.userAuthenticationService.SaveAsync(userAuth);
                    if (userAuth is not null)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        /// <summary>
        /// Returns true when a role is already saved, the user is an ADMIN, or a role was chosen
        /// and saved; a non-admin user with no roles gets false and is sent to logout.
        /// </summary>
        private async Task<bool> CheckUserRole()
        {
            try
            {
                var userAuth = await this.userAuthenticationService.GetFirstAsync();
                if (userAuth is null)
                {
                    return false;
                }
                if (userAuth.SelectedRole is not null)
                {
                    return true;
                }
                // Only the first call fetches the user; a later call reuses the cached DTO even if
                // the stored UserId changed.
                this.currentUser ??= await this.userService.Get(userAuth.UserId);
                if (this.currentUser.UserRoleType == enumUserRoleType.ADMIN)
                {
                    return true;
                }
                if (this.currentUser.LRoles.Any())
                {
                    // Starts with the first role, so a user with exactly one role is saved with it
                    // without being asked.
                    userAuth.SelectedRole = this.currentUser.LRoles.FirstOrDefault();
                    // Example: with two roles, the dialog below replaces the first-role default
                    // with whatever the user picks.
                    if (currentUser.LRoles.Count > 1)
                    {
                        DialogParameters paramsModel = new DialogParameters();
                        paramsModel.Add(nameof(RolesDialog.userData), currentUser);

                        var options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false };

                        // The await blocks the startup chain until the dialog closes;
                        // BackdropClick is false, so it only closes through a choice or the close
                        // button.
                        var dialog = await this.dialogService.ShowAsync<RolesDialog>("SELECT ROLE", paramsModel, options);
                        var result = await dialog.Result;

                        if (result?.Canceled == true)
                        {
                            userAuth.SelectedRole = null;
                        }
                        userAuth.SelectedRole = (RoleDTO)result.Data;
                    }
                    // Saving happens only when a role is set, so the next start takes the early
                    // SelectedRole path and skips the dialog.
                    if (userAuth.SelectedRole is not null)
                    {
                        userAuth = await this.userAuthenticationService.SaveAsync(userAuth);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        /// <summary>
        /// Shown when registration fails: cancelling asks the app to shut down, accepting reloads
        /// into connection settings. Either way it returns false.
        /// </summary>
        private async Task<bool> NonDeviceRegistration()
        {
            DialogParameters paramsModel = new DialogParameters();
            paramsModel.Add(nameof(ConfirmationDialog.ContentText), "Your station could not be registered. Please check your license before continue.\r\nWould you like to open the station settings?");
            paramsModel.Add(nameof(ConfirmationDialog.ButtonText), this.languageContainerService.Keys["Accept"]);
            paramsModel.Add(nameof(ConfirmationDialog.Color), MudBlazor.Color.Dark);

            var options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true, BackdropClick = false };

            var dialog = await this.dialogService.ShowAsync<ConfirmationDialog>(this.languageContainerService.Keys["Information"], paramsModel, options);
            var result = await dialog.Result;

            // A null dialog result counts as accepted through the ?? false, so it leads to
            // connection settings rather than shutdown.
            if (result?.Canceled ?? false)
            {
                HardwareShared.AppShutdown.Request();
            }
            else
            {
                navigationManager.NavigateTo("./connectionsettingsmain", true);
            }

            return false;
        }

        /// <summary>
        /// NotEnrolled and Unreachable both end at connection settings, but only Unreachable first
        /// tries server recovery.
        /// </summary>
        private enum StationCheck
        {
            Ok,
            NotEnrolled,
            Unreachable
        }

        /// <summary>
        /// Missing settings or a blank ApiUrl are checked before the ping, so an unenrolled station
        /// never contacts a backend.
        /// </summary>
        private async Task<StationCheck> CheckStationSettings()
        {
            try
            {
                this.stationSettings = await this.stationSettingsService.GetFirstAsync();
                if (this.stationSettings is null ||
                    string.IsNullOrWhiteSpace(this.stationSettings.ApiUrl))
                {
                    return StationCheck.NotEnrolled;
                }
                // Health-check al backend: si la base no es alcanzable se intenta
                // la recuperacion del servidor. NO es un error de enrollment: no
                // debe enviar al usuario al flujo de reenrolamiento.
                if (!await this.authenticationService.PingAsync())
                {
                    return StationCheck.Unreachable;
                }
                return StationCheck.Ok;
            }
            catch (Exception)
            {
            }
            // An exception while loading settings or pinging counts as Unreachable, so it triggers
            // URL recovery rather than the enrollment path.
            return StationCheck.Unreachable;
        }

        /// <summary>
        /// Intenta recuperar la URL del backend y, si cambio, recarga la app con la
        /// nueva base. Devuelve true si se inicio la recarga (el caller debe cortar). No interrumpe
        /// al usuario:SignalR es en tiempo real asi que simplemente se RECONECTA
        /// contra la nueva base; la pagina recarga (navegacion dura) para que TODA la
        /// app re-ping y reconecte SignalR contra el servidor nuevo.
        /// </summary>
        private async Task<bool> TryRecoverServerAsync()
        {
            // Returns false without reloading unless recovery succeeded, reports a changed URL and
            // gives a non-blank ApiUrl; the caller then falls through to connection settings.
            try
            {
                var recovered = await this.enrollmentService.TryRecoverUrlAsync();
                if (!recovered.Success || !recovered.UrlChanged ||
                    string.IsNullOrWhiteSpace(recovered.ApiUrl))
                {
                    return false;
                }

                // Reconecta SignalR contra la nueva base ANTES de recargar (si falla,
                // el recarga lo rehace igual) y recarga la app.
                try
                {
                    // The hub path is appended to the recovered base URL before normalizing.
                    var hubUrl = ShareLibrary.Helper.NormalizeUrl(recovered.ApiUrl + "/signalRHub");
                    await this.signalRNotificationsService.OnConnectAsync(hubUrl);
                }
                catch (Exception ex)
                {
                    // A failed reconnect is only logged; the reload below still happens and starts
                    // startup again from the root.
                    PosLog.Warn("Home: no se pudo reconectar SignalR tras recuperar la URL. " + ex.Message);
                }

                // Reloads the root page so the whole chain runs again against the recovered
                // backend; returning true tells FetchData to stop.
                this.navigationManager.NavigateTo("./", true);
                return true;
            }
            catch (Exception ex)
            {
                PosLog.Warn("Home: fallo la recuperacion del servidor. " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Guid.Parse throws on a malformed device id, and the catch turns that, like any other
        /// failure, into false and the registration-error dialog.
        /// </summary>
        private async Task<bool> CheckDeviceRegistration()
        {
            try
            {
                var deviceId = Guid.Parse(await this.stationSettingsService.GetDeviceIdNumber());
                this.deviceRegistrated = new DeviceRegistrationTB()
                {
                    DeviceId = deviceId,
                    ModuleType = stationSettings.ModuleType.Value,
                    DeviceName = stationSettings.Name
                };
                if (await this.deviceRegistrationService.RegisterDeviceAsync(this.deviceRegistrated))
                {
                    return true;
                }

            }
            catch (Exception ex)
            {

            }
            return false;
        }
        /// <summary>
        /// Detaches the same two handlers attached in OnInitializedAsync, so events raised after
        /// the page is gone no longer call into it.
        /// </summary>
        public void Dispose()
        {
            this.notificationService.OnNavigationManager -= NotificationService_OnNavigationManager;
            this.notificationService.OnDeviceRegistrationError -= NotificationService_OnDeviceRegistrationError;
        }
        #endregion

        #region [ RENDER ]
        /// <summary>
        /// Hand-built render tree that nests layout, main content and container around a centered
        /// spinner and a "Loading..." label. The sequence numbers are fixed literals that Blazor
        /// uses to match elements between renders, so each must stay constant and unique.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudLayout>(0);
            builder.AddComponentParameter(1, "Style", "height:100%!important;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<MudMainContent>(3);
                layoutBuilder.AddComponentParameter(4, "Class", "my-0");
                layoutBuilder.AddComponentParameter(5, "Style", "height:100%!important;");
                layoutBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MudContainer>(7);
                    contentBuilder.AddComponentParameter(8, "MaxWidth", MaxWidth.ExtraSmall);
                    contentBuilder.AddComponentParameter(9, "Style", "height:100%;width:100%");
                    contentBuilder.AddComponentParameter(10, "Class", "d-flex justify-center align-center");
                    contentBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(containerBuilder =>
                    {
                        containerBuilder.OpenComponent<MudProgressCircular>(12);
                        containerBuilder.AddComponentParameter(13, "Color", MudBlazor.Color.Primary);
                        containerBuilder.AddComponentParameter(14, "Style", "width:150px;height:150px;");
                        containerBuilder.AddComponentParameter(15, "Indeterminate", true);
                        containerBuilder.AddComponentParameter(16, "Size", MudBlazor.Size.Large);
                        containerBuilder.CloseComponent();
                        containerBuilder.AddMarkupContent(17, "\r\n            ");
                        containerBuilder.OpenComponent<MudText>(18);
                        // Absolute positioning places the text over the centre of the spinner
                        // instead of below it.
                        containerBuilder.AddComponentParameter(19, "Style", "text-align:center;position:absolute;");
                        containerBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(21, "Loading...");
                        }));
                        containerBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                }));
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #endregion
    }
}
