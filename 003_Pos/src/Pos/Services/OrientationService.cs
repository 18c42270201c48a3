using Android.App;
using Android.Content.PM;
using DBModel.Enums;
using Microsoft.Maui.ApplicationModel;
using System.Threading.Tasks;

namespace Pos.Services
{
    public class OrientationService : IOrientationService
    {
        private readonly IStationSettingsService stationSettingsService;

        public OrientationService(IStationSettingsService stationSettingsService)
        {
            this.stationSettingsService = stationSettingsService;
        }

        public async Task ApplyFromSettingsAsync()
        {
            try
            {
                var settings = await stationSettingsService.GetFirstAsync();
                // A missing settings row or a null orientation falls back to Automatic, so the
                // screen can rotate freely.
                Apply(settings?.ScreenOrientation ?? ScreenOrientationMode.Automatic);
            }
            catch { }
        }

        public void Apply(ScreenOrientationMode mode)
        {
            try
            {
                var activity = Platform.CurrentActivity;
                if (activity == null) return;

                // Automatic and any other value besides Portrait or Landscape map to FullSensor.
                var orientation = mode switch
                {
                    ScreenOrientationMode.Portrait  => ScreenOrientation.Portrait,
                    ScreenOrientationMode.Landscape => ScreenOrientation.Landscape,
                    _                               => ScreenOrientation.FullSensor
                };

                // The activity property is set on the UI thread. Errors here and in the settings
                // lookup are caught and dropped, so the caller's flow continues.
                activity.RunOnUiThread(() =>
                {
                    try { activity.RequestedOrientation = orientation; } catch { }
                });
            }
            catch { }
        }
    }
}
