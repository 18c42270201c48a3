/*
 * On-screen keyboard logic for entering free text. Each key press appends a letter to Email,
 * upper- or lower-cased by the IsCaps toggle, and Backspace removes the last character. OnConfirm
 * hands the finished text to the parent through OnConfirmationEvent, while OnCancel sends null, so
 * the parent tells the two apart by a null value.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Microsoft.JSInterop;
using AKSoftware.Localization.MultiLanguages;
using Microsoft.Extensions.Configuration;

namespace Pos.Components.Pages.KIOSK
{
    public partial class IdentificationName : IDisposable
    {
        private string Email = "";
        private bool IsCaps = false;
        
        /// <summary>
        /// Keys are stored lowercase; AddChar applies the casing, and the '-' and '_' keys come out
        /// the same either way.
        /// </summary>
        private List<string[]> KeyboardRows = new()
        {
            new[] { "q", "w", "e", "r", "t", "y", "u", "i", "o", "p" },
            new[] { "a", "s", "d", "f", "g", "h", "j", "k", "l" },
            new[] { "z", "x", "c", "v", "b", "n", "m", "-", "_" }
        };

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

        private void AddChar(string c)
        {
            // Casing is fixed when a key is added, so toggling caps later leaves earlier letters
            // alone; a, caps, b gives "aB".
            Email += IsCaps ? c.ToUpper() : c.ToLower();
        }

        private void Backspace()
        {
            // Pressing this on an empty value does nothing, since Substring would otherwise get a
            // length of -1.
            if (Email.Length > 0)
                Email = Email.Substring(0, Email.Length - 1);
        }

        private void ToggleCaps() => IsCaps = !IsCaps;

        protected async Task OnConfirm()
        {
            // Blank input such as "  " is ignored without invoking the callback, so the parent
            // only ever receives non-blank text or the null from OnCancel.
            if (string.IsNullOrEmpty(Email) || string.IsNullOrWhiteSpace(Email))
                return;
            await OnConfirmationEvent.InvokeAsync(Email);
        }

        protected async Task OnCancel()
        {
            await OnConfirmationEvent.InvokeAsync(null);
        }
    }
}
