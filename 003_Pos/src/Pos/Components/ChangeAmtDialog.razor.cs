/*
 * Dialog showing a change amount that closes with Ok(true) on submit or cancels. On initialization
 * it flips the sign of the ChangeAmt parameter and redraws, so a passed value of -12.50 is shown
 * as 12.50.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Web;
using DBModel;
using ShareLibrary;
using MudBlazor;
using AKSoftware.Localization.MultiLanguages;
using Microsoft.Extensions.Configuration;
using ShareServices;
using Newtonsoft.Json;
using System.Text.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.Design;

namespace Pos.Components.Components
{
    public partial class ChangeAmtDialog : ComponentBase, IDisposable
    {
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; } = default!;

        [Parameter]
        public decimal ChangeAmt { get; set; }
        private string ButtonText { get; set; } = "Accept";
        private Color Color { get; set; } = Color.Dark;
        /// <summary>
        /// The caller sees a non-cancelled result holding true.
        /// </summary>
        private void Submit() => MudDialog.Close(DialogResult.Ok(true));
        private void Cancel() => MudDialog.Cancel();
        protected override async Task OnInitializedAsync()
        {
            await FetchData();
            await base.OnInitializedAsync();
        }
        protected async Task FetchData()
        {
            try
            {
                // Runs once per initialization, so the value entered by the parent is negated a
                // single time.
                ChangeAmt = ChangeAmt * -1;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                await InvokeAsync(StateHasChanged);
            }
        }
        public void Dispose()
        {
        }
    }
}
