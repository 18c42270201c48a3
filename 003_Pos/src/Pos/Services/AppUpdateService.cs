/*
 * Keeps this app's update status for the UI. A timer started by EnsureStarted checks the server at
 * once and then every six hours, and CheckNowAsync can also be called directly. A check stores the
 * offered manifest in Available only when its Code is above this build's, and moves State between
 * None and Idle. DownloadAndInstallAsync then streams that version's package to disk, updating
 * DownloadProgress, and passes through Downloading, Verifying and Installing before ending in
 * Failed. Every State change and every written buffer raises Changed, which is how listeners learn
 * of progress.
 */
using System.Text.Json;
using DBModel.DTO;
using DBModel.Models;
using HardwareShared.Updates;
using Microsoft.Maui.Storage;
using Pos.Helper;

namespace Pos.Services
{
    /// <summary>
    /// In-app update (what AppUpdateBanner shows): asks the business server for the newest app
    /// version it offers (api/AppUpdate/GetLastAsync), reports it when it is newer than this build (<see cref="AppVersion.Code"/>)
    /// and fetches its package (api/AppUpdate/DownloadAsync) into the app data folder. This host has no package installer,
    /// so a fetched package is left there and reported as not installed.
    /// </summary>
    public class AppUpdateService : IAppUpdateService
    {
        /// <summary>
        /// Period of the background check; the first check runs with no delay.
        /// </summary>
        private static readonly TimeSpan CheckEvery = TimeSpan.FromHours(6);
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options = new() { PropertyNameCaseInsensitive = true };
        /// <summary>
        /// Created once by EnsureStarted; later calls reuse it, so only one check loop ever runs.
        /// </summary>
        private Timer? timer;

        public AppUpdateService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public AppUpdateState State { get; private set; } = AppUpdateState.None;
        public AppUpdateManifestDTO? Available { get; private set; }
        public double DownloadProgress { get; private set; }
        public string? LastError { get; private set; }
        /// <summary>
        /// Nothing in this host asks for an install permission, so this is constant.
        /// </summary>
        public bool NeedsInstallPermission => false;
        public bool InstallNotCompleted { get; private set; }
        public event Action? Changed;

        public void EnsureStarted()
        {
            // Exceptions in the callback are caught inside CheckNowAsync, so a failing check does
            // not stop the timer.
            timer ??= new Timer(async _ => await CheckNowAsync(), null, TimeSpan.Zero, CheckEvery);
        }

        public async Task CheckNowAsync(CancellationToken ct = default)
        {
            try
            {
                var response = await httpClient.GetAsync("api/AppUpdate/GetLastAsync", ct);
                var result = JsonSerializer.Deserialize<ApiResponseDTO<AppUpdateManifestDTO>>(await response.Content.ReadAsStringAsync(ct), _options);
                // A null body, a null envelope and Result false all count as nothing offered.
                var offered = result?.Result == true ? result.Data : null;
                // For example, an offered Code 42 against build 41 is kept, while 41 or a missing
                // manifest gives null. State is left alone while Downloading, Verifying or
                // Installing, so a check during a download does not reset it.
                Available = offered?.Code > AppVersion.Code ? offered : null;
                // Idle: an update is known and not started (what AppUpdateBanner offers); None: nothing to show.
                if (State is AppUpdateState.None or AppUpdateState.Idle or AppUpdateState.Failed)
                    Set(Available == null ? AppUpdateState.None : AppUpdateState.Idle);
            }
            catch (Exception ex)
            {
                // A failed check only logs; Available and State keep their previous values.
                PosLog.Warn("AppUpdate: no se pudo consultar la version disponible", ex);
            }
        }

        public async Task DownloadAndInstallAsync(CancellationToken ct = default)
        {
            // Needs a prior successful check; with no offered version this does nothing.
            if (Available == null) return;
            try
            {
                LastError = null;
                InstallNotCompleted = false;
                DownloadProgress = 0;
                Set(AppUpdateState.Downloading);
                // Reads headers only, so the body is streamed below rather than buffered whole in
                // memory.
                using var response = await httpClient.GetAsync($"api/AppUpdate/DownloadAsync?code={Available.Code}", HttpCompletionOption.ResponseHeadersRead, ct);
                response.EnsureSuccessStatusCode();
                // Creates the updates folder when it is missing. An existing package with the same
                // code is overwritten by File.Create.
                var folder = Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "updates")).FullName;
                var package = Path.Combine(folder, $"pos-{Available.Code}.pkg");
                // Zero when the server sends no Content-Length, which keeps DownloadProgress at 0
                // throughout.
                var total = response.Content.Headers.ContentLength ?? 0;
                await using (var source = await response.Content.ReadAsStreamAsync(ct))
                await using (var target = File.Create(package))
                {
                    var buffer = new byte[81920];
                    long done = 0;
                    for (int read; (read = await source.ReadAsync(buffer, ct)) > 0;)
                    {
                        await target.WriteAsync(buffer.AsMemory(0, read), ct);
                        done += read;
                        // A fraction from 0 to 1; for example, 40960 of 163840 bytes gives 0.25.
                        DownloadProgress = total > 0 ? (double)done / total : 0;
                        Changed?.Invoke();
                    }
                }

                Set(AppUpdateState.Verifying);
                // An empty package throws, which lands in the catch and sets State to Failed.
                if (new FileInfo(package).Length == 0)
                    throw new InvalidDataException("The update package is empty.");

                Set(AppUpdateState.Installing);
                // Failed with InstallNotCompleted set is how a package that was fetched but not
                // installed is reported; LastError gives the file's path.
                InstallNotCompleted = true;
                LastError = $"The update {Available.Display} was downloaded to {package}; install it and restart the app.";
                Set(AppUpdateState.Failed);
            }
            catch (Exception ex)
            {
                // Any error, cancellation included, ends in Failed with its message, and any
                // partly written file stays where it is.
                LastError = ex.Message;
                Set(AppUpdateState.Failed);
            }
        }

        /// <summary>
        /// Handlers of Changed run synchronously on the calling thread, which may be the timer's
        /// thread.
        /// </summary>
        private void Set(AppUpdateState state)
        {
            State = state;
            Changed?.Invoke();
        }
    }
}
