/*
 * Numeric keypad logic that builds a value of up to four digits in rawPhone. AddDigit appends a
 * digit, Backspace removes the last one and ClearAll empties the value. OnConfirm passes the
 * digits to the parent through OnConfirmationEvent, while OnCancel passes null.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Microsoft.JSInterop;
using AKSoftware.Localization.MultiLanguages;
using Microsoft.Extensions.Configuration;

namespace Pos.Components.Pages.KIOSK
{
    public partial class IdentificationNumber : IDisposable
    {
        /// <summary>
        /// The setter is public, but AddDigit never grows the value past four characters.
        /// </summary>
        public string rawPhone { get; set; } = "";
        [Inject] private IDialogService dialogService { get; set; } = default!;
        [Inject] private IJSRuntime jsRuntime { get; set; } = default!;
        [Inject] private NavigationManager navigationManager { get; set; } = default!;
        [Inject] private ILanguageContainerService languageContainerService { get; set; } = default!;
        [Inject] private ISnackbar snackbar { get; set; } = default!;
        [Inject] private IConfiguration config { get; set; } = default!;
        [Parameter] public EventCallback<string> OnConfirmationEvent { get; set; }

        protected override async Task OnInitializedAsync()
        {
            FetchData();
            base.OnInitialized();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender) return;
        }

        private async Task FetchData()
        {
            try
            {

            }
            finally
            {
                // InvokeAsync runs the re-render request on the component's dispatcher.
                await InvokeAsync(StateHasChanged);
            }
        }

        public void Dispose() { }

        protected async Task OnConfirm()
        {
            // Only emptiness is checked, so a partial entry such as "12" is still sent.
            if (rawPhone.Length > 0)
                await OnConfirmationEvent.InvokeAsync(rawPhone);
        }

        protected async Task OnCancel()
        {
            await OnConfirmationEvent.InvokeAsync(null);
        }

        private void AddDigit(string digit)
        {
            // A fifth press is ignored, so "1234" stays "1234".
            if (rawPhone.Length < 4)
                rawPhone += digit;
        }

        private void Backspace()
        {
            // An empty value is left as is, since Substring would otherwise get a length of -1.
            if (rawPhone.Length > 0)
                rawPhone = rawPhone.Substring(0, rawPhone.Length - 1);
        }

        private void ClearAll() => rawPhone = "";
    }
}
