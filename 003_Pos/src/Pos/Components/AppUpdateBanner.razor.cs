/*
 * Shows a banner for an available app update and redraws whenever the injected update service
 * raises Changed. OnInitialized subscribes and then starts the service, and Dispose sets the
 * disposed flag and unsubscribes. The update button asks for confirmation in a dialog before
 * downloading and installing, and retry checks again before installing. Dismissing hides only the
 * update whose code was dismissed, and mandatory updates cannot be hidden.
 */
using HardwareShared.Updates;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Pos.Components.Components
{
    public partial class AppUpdateBanner : ComponentBase, IDisposable
    {
        [Inject]
        private IAppUpdateService updateService { get; set; } = default!;

        /// <summary>
        /// Code of the last dismissed update, 0 until Dismiss runs; compared with Available.Code in
        /// ShouldShow.
        /// </summary>
        private int dismissedCode;
        private bool disposed;

        /// <summary>
        /// Example: Available.Code 42 and dismissedCode 42 on a non-mandatory update hides the
        /// banner, while a newer code 43 shows it again.
        /// </summary>
        private bool ShouldShow =>
            updateService.State != AppUpdateState.None &&
            updateService.Available != null &&
            (updateService.Available.Mandatory || updateService.Available.Code != dismissedCode);

        /// <summary>
        /// A null Available counts as not mandatory, so only State decides then.
        /// </summary>
        private bool CanDismiss =>
            (updateService.State == AppUpdateState.Idle || updateService.State == AppUpdateState.Failed) &&
            updateService.Available?.Mandatory != true;

        protected override void OnInitialized()
        {
            // Subscribing before EnsureStarted lets the banner see changes the service raises once
            // started.
            updateService.Changed += OnUpdateChanged;
            updateService.EnsureStarted();
        }

        private void OnUpdateChanged()
        {
            try
            {
                if (disposed) return;
                // InvokeAsync moves the redraw onto the component's dispatcher, and disposed is
                // checked again inside because disposal can happen before the queued work runs.
                InvokeAsync(() =>
                {
                    try
                    {
                        if (!disposed) StateHasChanged();
                    }
                    catch
                    {
                    }
                });
            }
            catch
            {
            }
        }

        private async Task OnUpdateClick()
        {
            try
            {
                var parameters = new DialogParameters<ConfirmationDialog>
                {
                    { x => x.ContentText, languageContainerService.Keys["UpdateConfirmText"] },
                    { x => x.ButtonText, languageContainerService.Keys["UpdateNow"] },
                    { x => x.Color, Color.Primary }
                };

                var options = new DialogOptions
                {
                    CloseButton = true,
                    MaxWidth = MaxWidth.Large,
                    FullWidth = true,
                    BackdropClick = false
                };

                var dialog = await dialogService.ShowAsync<ConfirmationDialog>(languageContainerService.Keys["UpdateConfirmTitle"], parameters, options);
                var result = await dialog.Result;

                // A null result is treated like a cancel, so nothing is installed.
                if (result?.Canceled ?? true) return;

                await updateService.DownloadAndInstallAsync();
            }
            catch
            {
            }
        }

        private async Task OnRetryClick()
        {
            try
            {
                await updateService.CheckNowAsync();
                await updateService.DownloadAndInstallAsync();
            }
            catch
            {
            }
        }

        private void Dismiss()
        {
            // With no update available this stores 0.
            dismissedCode = updateService.Available?.Code ?? 0;
        }

        public void Dispose()
        {
            disposed = true;
            updateService.Changed -= OnUpdateChanged;
        }
    }
}
