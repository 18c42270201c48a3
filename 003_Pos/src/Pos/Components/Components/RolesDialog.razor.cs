/*
 * A MudBlazor dialog for choosing a role: the choice is returned to the dialog's caller as an Ok
 * result, and cancelling clears it and ends the dialog as canceled. FetchData runs once during
 * initialization and then asks for a re-render.
 */
using AKSoftware.Localization.MultiLanguages;

using DBModel;
using DBModel.DTO;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;

using MudBlazor;

namespace Pos.Components.Components
{
    public partial class RolesDialog : IDisposable
    {
        /// <summary>
        /// Supplied by the enclosing MudBlazor dialog; OnSelectRole and OnCancel use it to end the
        /// dialog.
        /// </summary>
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; }
        [Inject] private IDialogService dialogService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private ILanguageContainerService languageContainerService { get; set; }
        [Inject] private ISnackbar snackbar { get; set; }
        [Inject] private IConfiguration config { get; set; }
        [Parameter] public UserDTO userData { get; set; }

        /// <summary>
        /// Set before Close so the result carries the choice; null after a cancel.
        /// </summary>
        public RoleDTO roleSelected { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await FetchData();
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task FetchData()
        {
            try
            {
            }
            finally
            {
                // Placed in finally so a re-render is requested even if loading throws;
                // InvokeAsync runs it on the renderer's context.
                await InvokeAsync(StateHasChanged);
            }
        }

        public async Task OnSelectRole(RoleDTO role)
        {
            roleSelected = role;
            // The caller awaiting the dialog's Result gets the role as Data, not canceled.
            MudDialog.Close(DialogResult.Ok(roleSelected));
        }

        private async Task OnCancel()
        {
            roleSelected = null;
            MudDialog.Cancel();
        }

        public void Dispose()
        {
        }
    }
}
