/*
 * The MAUI application root waits for the notification service's startup-ready event, then starts
 * the SignalR notifications service resolved from the service provider. After that it runs a
 * background loop that sends any held device registration again on a 40-second cadence. The
 * lifecycle overrides mark the app as foreground or background for hardware code and ask the
 * display to stay on. Dispose unsubscribes both handlers and cancels the loop through the shared
 * token source.
 */
using System.Threading;
using ShareServices.ClientServices;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using DBModel;

namespace Pos
{
    public partial class App : Microsoft.Maui.Controls.Application, IDisposable
    {
        private readonly INotificationService notificationService;
        private readonly IServiceProvider serviceProvider;
        private readonly IDeviceRegistrationService deviceRegistrationService;

        /// <summary>
        /// Not readonly because StartSignalRNotifications replaces the injected instance with one
        /// resolved from serviceProvider.
        /// </summary>
        private ISignalRNotificationsService signalRNotificationsService;

        private CancellationTokenSource periodicTaskCts;
        private Task periodicTask;
        /// <summary>
        /// While this is null, every periodic pass returns without calling the registration
        /// service.
        /// </summary>
        private DeviceRegistrationTB? deviceRegistrated;

        public App(INotificationService notificationService,
            IServiceProvider serviceProvider,
            ISignalRNotificationsService signalRNotificationsService,
            IDeviceRegistrationService deviceRegistrationService)
        {
            InitializeComponent();
            this.serviceProvider = serviceProvider;
            this.notificationService = notificationService;
            this.notificationService.OnStartUpReady += NotificationService_OnStartUpReady;
            this.notificationService.OnDeviceConnectionStatusChange += NotificationService_OnDeviceConnectionStatusChange;

            this.signalRNotificationsService = signalRNotificationsService;
            this.deviceRegistrationService = deviceRegistrationService;

            MainPage = new MainPage();
        }

        protected override void OnStart()
        {
            base.OnStart();
            HardwareShared.AppLifecycle.MarkForeground();
            KeepScreenOn();
        }

        protected override void OnResume()
        {
            base.OnResume();
            HardwareShared.AppLifecycle.MarkForeground();
            KeepScreenOn();
        }

        protected override void OnSleep()
        {
            base.OnSleep();
            HardwareShared.AppLifecycle.MarkBackground();
        }

        /// <summary>
        /// The display flag is set through the main thread, and both try blocks swallow errors so
        /// lifecycle callbacks never throw from here.
        /// </summary>
        private static void KeepScreenOn()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    try { DeviceDisplay.Current.KeepScreenOn = true; } catch { }
                });
            }
            catch { }
        }

        private void NotificationService_OnStartUpReady()
        {
            // The returned task is not awaited, so the event handler returns at once while the
            // flow continues asynchronously.
            StartingCheckFlow();
        }

        private void NotificationService_OnDeviceConnectionStatusChange(HubConnectionState obj)
        {

        }

        private async Task StartingCheckFlow()
        {
            try
            {
                await StartSignalRNotifications();
                // The keep-alive loop starts only after StartSignalRNotifications completes, and
                // because that method catches its own exceptions, the loop starts even if the
                // connection failed.
                StartKeepAliveRegistrationDeviceTask();
            }
            catch (Exception ex)
            {

            }
        }

        private async Task StartSignalRNotifications()
        {
            try
            {
                signalRNotificationsService = serviceProvider.GetRequiredService<ISignalRNotificationsService>();
                await signalRNotificationsService.StartAsync();
            }
            catch (Exception ex)
            {
            }
        }

        private void StartKeepAliveRegistrationDeviceTask()
        {
            periodicTaskCts = new CancellationTokenSource();
            // Passes are spaced by work time plus the delay; a 2-second registration gives one
            // pass about every 42 seconds. Cancelling the token makes Task.Delay throw, which the
            // catch turns into a break that ends the loop.
            periodicTask = Task.Run(async () =>
            {
                while (!periodicTaskCts.IsCancellationRequested)
                {
                    try
                    {
                        await DoPeriodicWork();
                        await Task.Delay(TimeSpan.FromSeconds(40), periodicTaskCts.Token);
                    }
                    catch (Exception ex)
                    {
                        break;
                    }
                }
            }, periodicTaskCts.Token);
        }

        private async Task DoPeriodicWork()
        {
            try
            {
                if (deviceRegistrated == null)
                    return;

                await deviceRegistrationService.RegisterDeviceAsync(deviceRegistrated);
            }
            catch (Exception ex)
            {
            }
        }

        public void Dispose()
        {
            // Handlers are removed first so no new startup flow begins, then the loop is cancelled
            // before its token source is disposed.
            notificationService.OnDeviceConnectionStatusChange -= NotificationService_OnDeviceConnectionStatusChange;
            notificationService.OnStartUpReady -= NotificationService_OnStartUpReady;
            periodicTaskCts?.Cancel();
            periodicTaskCts?.Dispose();
        }
    }
}
