/*
 * Blazor page at /logout that signs the user out as soon as it initializes and shows no content of
 * its own. Initialization calls FetchData, which calls LogOut; that clears the stored default
 * entry, ends the session, then reloads the app root.
 */
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using AKSoftware.Localization.MultiLanguages;
using Pos.Components.Layout;
using Microsoft.Extensions.Configuration;
using ShareServices.ClientServices;
using System.Threading.Tasks;
using Pos.Services;

namespace Pos.Components.Pages.Authentication
{
    [Layout(typeof(BlankLayout))]
    [Microsoft.AspNetCore.Components.Route("/logout")]
    public class Logout : ComponentBase
    {
        [Inject] public IAuthenticationService authenticationService { get; set; } = default!;
        [Inject] public IUserAuthenticationService userAuthenticationService { get; set; } = default!;
        [Inject] private ICheckPermissionsService checkPermissionsService { get; set; } = default!;

        [Inject] private IShiftEmployeeService shiftEmployeeService { get; set; } = default!;
        [Inject] private IUserService userService { get; set; } = default!;
        [Inject] private IShiftDrawerService shiftDrawerService { get; set; } = default!;

        [Inject] private IDialogService dialogService { get; set; } = default!;
        [Inject] private IJSRuntime jsRuntime { get; set; } = default!;
        [Inject] private NavigationManager navigationManager { get; set; } = default!;
        [Inject] private ILanguageContainerService languageContainerService { get; set; } = default!;
        [Inject] private ISnackbar snackbar { get; set; } = default!;
        [Inject] private IConfiguration config { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            // Sign-out runs during initialization, before the first render completes, so visiting
            // the route is enough to log out.
            await FetchData();
            await base.OnInitializedAsync();
        }

        private async Task FetchData()
        {
            await LogOut();
        }

        private async Task LogOut()
        {
            // Both calls are awaited in turn, so navigation happens only after each finishes; if
            // either throws, NavigateTo is never reached.
            await userAuthenticationService.DeleteDefaultAsync();
            await authenticationService.Logout();
            // forceLoad true makes the browser fully reload the root instead of routing
            // client-side, discarding in-memory component state.
            navigationManager.NavigateTo("./", true);
        }
    }
}
