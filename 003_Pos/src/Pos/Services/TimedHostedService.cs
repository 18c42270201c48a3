using DBModel;
using DBModel.Enums;
using ShareServices.ClientServices;

namespace Pos.Services
{
    /// <summary>
    /// Registers this station once a minute and raises a notification when registration is refused.
    /// </summary>
    public class TimedHostedService : ITimedHostedService, IDisposable
    {
        private Timer? _timer;

        private readonly INotificationService notificationService;
        private readonly IDeviceRegistrationService deviceRegistrationService;
        private readonly IStationSettingsService stationSettingsService;
        public TimedHostedService(INotificationService notificationService,
            IDeviceRegistrationService deviceRegistrationService,
            IStationSettingsService stationSettingsService)
        {
            this.notificationService = notificationService;
            this.deviceRegistrationService = deviceRegistrationService;
            this.stationSettingsService = stationSettingsService;
        }

        public Task StartAsync()
        {
            // ??= stops a repeated StartAsync from creating a second timer. A zero due time runs
            // the first check at once.
            _timer ??= new Timer(async state => await DoWorkAsync(state), null, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            // Stops further ticks but keeps the timer; Dispose releases it.
            _timer?.Change(Timeout.Infinite, 0);
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _timer?.Dispose();
            _timer = null;
        }
        private async Task DoWorkAsync(object? state)
        {
            try
            {
                // A stored id that is not a Guid throws here and skips this tick.
                var deviceId = Guid.Parse(await stationSettingsService.GetDeviceIdNumber());
                var deviceRegistration = new DeviceRegistrationTB() { DeviceId = deviceId, ModuleType = LicenseModuleType.Elite };
                await deviceRegistrationService.RegisterDeviceAsync(deviceRegistration);

                var RegisterStatus = await deviceRegistrationService.RegisterDeviceAsync(deviceRegistration);
                if (!RegisterStatus)
                    notificationService.StationRegistrationInvalid(deviceId);
            }
            catch (Exception)
            {
            }
        }
    }
}
