using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Pos.Services;
using ShareServices.ClientServices;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Pos.Components.Pages.DigitalSignage
{
    [Layout(typeof(Layout.BlankLayout))]
    [Route("/digitalsignage")]
    [Route("/adsmanager")]
    public partial class Index : ComponentBase, IDisposable
    {
        DBModel.DigitalSignageDTO? signageConfig;
        int index = 0;

        Timer? _imageTimer;
        DotNetObjectReference<Index>? objRef;
        Guid? lastShownId;

        protected override async Task OnInitializedAsync()
        {
            objRef = DotNetObjectReference.Create(this);

            // One-shot timer: it hides the menu button 10 seconds after the last activity.
            _fabHideTimer = new Timer(10000) { AutoReset = false };
            _fabHideTimer.Elapsed += async (_, _) =>
            {
                // Elapsed fires on a thread-pool thread, so state changes go through InvokeAsync.
                // The catch covers a component that has already been disposed.
                try { await InvokeAsync(() => { showMenuButton = false; StateHasChanged(); }); }
                catch { }
            };

            HardwareShared.AppLifecycle.Resumed += OnAppResumed;

            await FetchData();
            await base.OnInitializedAsync();
        }

        // When the app comes back to the foreground after being backgrounded,
        // the media element may have been suspended or have lost its event
        // handlers, so it sits frozen on the last (or blank) image. Re-show the
        // current item and force a re-render to drive a fresh load/play.
        private void OnAppResumed()
        {
            InvokeAsync(() =>
            {
                try
                {
                    lastShownId = null;
                    ShowCurrent();
                    StateHasChanged();
                }
                catch (Exception) { }
            });
        }

        /// <summary>
        /// The modulo keeps the index in range even if the playlist shrinks. For example, index 5
        /// with 3 items selects item 2.
        /// </summary>
        DigitalSignageItem? current => playlist == null || playlist.Count == 0
            ? null
            : playlist[index % playlist.Count];

        bool currentIsEmbed => current is { MediaType: DigitalSignageMediaType.Embed } && TryGetEmbed(current.VideoUrl, out _, out _);
        bool drawerOpen;
        private bool showMenuButton = false;
        Timer? _fabHideTimer;

        void OnUserActivity()
        {
            // Stop then Start restarts the full 10-second countdown.
            _fabHideTimer?.Stop();
            _fabHideTimer?.Start();

            if (!showMenuButton)
            {
                showMenuButton = true;
                StateHasChanged();
            }
        }

        [Inject]
        private IDigitalSignageService digitalSignageService { get; set; } = default!;

        [Inject]
        private IStationSettingsService stationSettingsService { get; set; } = default!;

        [Inject]
        private IJSRuntime js { get; set; } = default!;

        private async Task FetchData()
        {
            try
            {
                try
                {
                    // If the device id does not parse, signageConfig stays null and the playlist
                    // ends up empty.
                    if (Guid.TryParse(await stationSettingsService.GetDeviceIdNumber(), out Guid deviceId))
                    {
                        signageConfig = await digitalSignageService.GetByDeviceIdAsync(deviceId);
                    }

                    // Keep any item that has playable media: a video URL for
                    // Embed items, or an attachment file for Image items. The
                    // picker saves an image as an attachment — not a URL — so
                    // filtering by VideoUrl alone hides every image.
                    playlist = (signageConfig?.Items ?? new List<DigitalSignageItem>())
                        .Where(x => x.MediaType == DigitalSignageMediaType.Embed
                            ? !string.IsNullOrWhiteSpace(x.VideoUrl)
                            : !string.IsNullOrWhiteSpace(x.Attachment?.FullUrl))
                        .OrderBy(x => x.Order)
                        .ToList();

                    index = 0;
                    ShowCurrent();
                }
                catch
                {
                    // no configuration for this device — render a blank screen
                }
            }
            finally
            {
                // Re-renders even when loading failed, so the blank screen is drawn.
                await InvokeAsync(StateHasChanged);
            }
        }

        private void ShowCurrent()
        {
            // Always clear a pending image timer first — otherwise it keeps
            // firing in the background (already-cancelled timers can still
            // queue their Elapsed callback), which would advance the scene from
            // an unrelated restart, e.g. when the app returns to foreground.
            StopImageTimer();

            if (current is null)
            {
                return;
            }

            if (current.MediaType == DigitalSignageMediaType.Image)
            {
                var seconds = signageConfig?.ImageTransitionSeconds ?? 8;
                // Falls back to 8 seconds without a configuration and clamps to at least 1 second.
                // For example, 0 gives a 1000 ms timer.
                if (seconds < 1) seconds = 1;

                _imageTimer = new Timer(seconds * 1000) { AutoReset = false };
                _imageTimer.Elapsed += async (_, _) =>
                {
                    // Never advance while backgrounded, so the active scene stays
                    // put and the screen isn't left blank when we come back.
                    if (!HardwareShared.AppLifecycle.IsForeground)
                    {
                        return;
                    }

                    try { await InvokeAsync(Next); } catch (Exception) { /* disposed */ }
                };
                _imageTimer.Start();
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                var item = current;
                // lastShownId makes the JS start run once per item change rather than on every
                // render. Clearing it forces a restart.
                if (item is not null && item.Id != lastShownId)
                {
                    lastShownId = item.Id;

                    if (item.MediaType != DigitalSignageMediaType.Embed)
                    {
                        await js.InvokeVoidAsync("signage.destroy");
                    }
                    else if (TryGetEmbed(item.VideoUrl, out var kind, out var videoId))
                    {
                        // YouTube / Vimeo are played by the JS player inside the
                        // embed container, which calls back when they end.
                        await js.InvokeVoidAsync("signage.playEmbed", "signage-embed", kind, videoId, objRef);
                    }
                    else
                    {
                        // raw MP4 — the <video> element (onended) advances
                        await js.InvokeVoidAsync("signage.destroy");
                        // The previous player is torn down before the video element starts.
                        await js.InvokeVoidAsync("signage.playVideo", "signage-video", false);
                    }
                }
            }
            catch
            {
                // JS interop unavailable (prerendering) — retried on the next render
                lastShownId = null;
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Called from the JS player through objRef when an embed ends.
        /// </summary>
        [JSInvokable]
        public Task OnVideoEnded()
            => InvokeAsync(Next);

        private void Next()
        {
            if (playlist is null || playlist.Count == 0)
            {
                return;
            }

            // A single-item video playlist has nothing to transition to — just
            // replay it.
            if (playlist.Count == 1 && current?.MediaType == DigitalSignageMediaType.Embed)
            {
                try
                {
                    if (TryGetEmbed(current.VideoUrl, out _, out _))
                    {
                        _ = js.InvokeVoidAsync("signage.replayEmbed");
                    }
                    else
                    {
                        _ = js.InvokeVoidAsync("signage.playVideo", "signage-video", true);
                    }
                }
                catch { /* JS interop unavailable — ignore */ }
                return;
            }

            // Wraps to the start. With 3 items, index 2 becomes 0.
            index = (index + 1) % playlist.Count;
            ShowCurrent();

            // Fire-and-forget re-render; OnAfterRenderAsync drives the playback.
            _ = InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Recognizes youtu.be/ID, youtube.com/watch?v=ID, the /shorts/, /embed/ and /live/ paths,
        /// and Vimeo's numeric id. Returns false when no id is found, so the item plays as a raw
        /// video.
        /// </summary>
        private static bool TryGetEmbed(string? url, out string? kind, out string? videoId)
        {
            kind = null;
            videoId = null;

            if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri))
            {
                return false;
            }

            var host = uri.Host.ToLowerInvariant();
            var segments = uri.AbsolutePath.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);

            if (host == "youtu.be")
            {
                kind = "youtube";
                videoId = segments.FirstOrDefault();
            }
            else if (host.EndsWith("youtube.com") || host.EndsWith("youtube-nocookie.com"))
            {
                kind = "youtube";
                if (segments.FirstOrDefault() == "watch")
                {
                    videoId = uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                        .Select(p => p.Split('=', 2))
                        .Where(p => p.Length == 2 && p[0] == "v")
                        .Select(p => Uri.UnescapeDataString(p[1]))
                        .FirstOrDefault();
                }
                else if (segments.Length >= 2 && (segments[0] == "shorts" || segments[0] == "embed" || segments[0] == "live"))
                {
                    videoId = segments[1];
                }
            }
            else if (host.EndsWith("vimeo.com"))
            {
                kind = "vimeo";
                // Takes the first all-digit path segment. For example, /channels/staff/123 gives
                // "123".
                videoId = segments.FirstOrDefault(s => s.All(char.IsDigit));
            }

            return kind is not null && !string.IsNullOrWhiteSpace(videoId);
        }

        private void StopImageTimer()
        {
            try
            {
                _imageTimer?.Stop();
                _imageTimer?.Dispose();
                _imageTimer = null;
            }
            catch { }
        }

        public void Dispose()
        {
            // Unsubscribed first so a later resume cannot call into this disposed component.
            HardwareShared.AppLifecycle.Resumed -= OnAppResumed;
            StopImageTimer();

            try
            {
                _fabHideTimer?.Stop();
                _fabHideTimer?.Dispose();
                _fabHideTimer = null;
            }
            catch { }

            try { _ = js.InvokeVoidAsync("signage.destroy"); } catch { }
            try
            {
                // After disposal, JS can no longer invoke OnVideoEnded on this instance.
                objRef?.Dispose();
                objRef = null;
            }
            catch { }
        }

    }
}
