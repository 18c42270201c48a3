using DBModel.DTO;
using System.Threading.Tasks;

namespace HardwareShared.Updates
{
    /// <summary>
    /// In-app (sideload) self-update state.
    /// </summary>
    public enum AppUpdateState
    {
        /// <summary>
        /// Idle is 0 and so the default value. None is a separate member meaning no update is
        /// known.
        /// </summary>
        Idle,
        Available,
        Downloading,
        Verifying,
        Installing,
        Failed,
        /// <summary>No update known (nothing to show).</summary>
        None,
        /// <summary>Installed; the app restarts into the new version.</summary>
        ReadyToRestart
    }

    public interface IAppUpdateService
    {
        AppUpdateState State { get; }
        AppUpdateManifestDTO? Available { get; }
        double DownloadProgress { get; }
        string? LastError { get; }
        /// <summary>Android only: user must grant "install unknown apps" permission.</summary>
        bool NeedsInstallPermission { get; }
        /// <summary>
        /// Android only: true when an update has been downloaded but the
        /// installation has not been completed yet.
        /// </summary>
        bool InstallNotCompleted { get; }
        /// <summary>
        /// Changed carries no arguments, so handlers read State, Available, DownloadProgress and
        /// LastError for the new values.
        /// </summary>
        event System.Action? Changed;
        void EnsureStarted();
        Task CheckNowAsync(System.Threading.CancellationToken ct = default);
        Task DownloadAndInstallAsync(System.Threading.CancellationToken ct = default);
    }
}
