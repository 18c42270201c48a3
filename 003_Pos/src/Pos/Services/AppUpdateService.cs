using DBModel.DTO;
using HardwareShared.Updates;

namespace Pos.Services
{
    /// <summary>
    /// The in-app self-update behind AppUpdateBanner. The Android build side-loaded a new package; this host is updated
    /// by deploying a new build and knows no update source, so no update is offered (None) and an install request fails.
    /// </summary>
    public class AppUpdateService : IAppUpdateService
    {
        public AppUpdateState State { get; private set; } = AppUpdateState.None;
        public AppUpdateManifestDTO? Available => null;
        public double DownloadProgress => 0;
        public string? LastError { get; private set; }
        public bool NeedsInstallPermission => false;
        public bool InstallNotCompleted => false;
        public event Action? Changed;

        public void EnsureStarted()
        {
        }

        public Task CheckNowAsync(CancellationToken ct = default) => Task.CompletedTask;

        public Task DownloadAndInstallAsync(CancellationToken ct = default)
        {
            State = AppUpdateState.Failed;
            LastError = "No update source on this host.";
            Changed?.Invoke();
            return Task.CompletedTask;
        }
    }
}
