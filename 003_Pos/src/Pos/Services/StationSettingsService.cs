using DBModel;
using DBModel.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Maui.Storage;
using System.Text.Json;

namespace Pos.Services
{
    /// <summary>
    /// Stores station settings through the data layer and keeps a per-install device id in app
    /// Preferences.
    /// </summary>
    public class StationSettingsService : IStationSettingsService
    {
        private readonly IDalService dalService;
        private readonly JsonSerializerOptions _options;
        public StationSettingsService(IDalService dalService)
        {
            this.dalService = dalService;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        public async Task<GenericModel<StationSettingsTB>> SearchAsync(GenericModel<StationSettingsTB> model)
        {
            try
            {
                // Clearing first means a failed query returns an empty page with a zero total,
                // never the caller's stale rows.
                model.Ldata = null;
                model.Total = 0;

                // PagIdx is zero-based: PagIdx 2 with PagAmt 20 skips 40 rows and returns rows
                // 41–60. Sorting by Name keeps page boundaries stable.
                model.Ldata = dalService.DBContext.Set<StationSettingsTB>()
                    .Where(data =>
                        data.Deleted == false &&
                        (string.IsNullOrEmpty(model.Filter) || data.Name.Contains(model.Filter)) &&
                        (!model.FromDate.HasValue || data.CreatedDate >= model.FromDate) &&
                        (!model.ToDate.HasValue || data.CreatedDate <= model.ToDate))
                    .OrderBy(data => data.Name)
                    .Skip(model.PagIdx * model.PagAmt)
                    .Take(model.PagAmt)
                    .ToList();

                // Counts with the same filter but no paging, so with 45 matches and PagAmt 20 the
                // caller can show three pages.
                model.Total = dalService.DBContext.Set<StationSettingsTB>()
                    .Where(data =>
                        data.Deleted == false &&
                        (string.IsNullOrEmpty(model.Filter) || data.Name.Contains(model.Filter)) &&
                        (!model.FromDate.HasValue || data.CreatedDate >= model.FromDate) &&
                        (!model.ToDate.HasValue || data.CreatedDate <= model.ToDate))
                    .Count();


                return model;
            }
            catch (Exception)
            {
                return model;
            }
        }


        public async Task<StationSettingsTB> GetAsync(Guid id)
        {
            return dalService.Get<StationSettingsTB>(id);
        }
        public async Task<List<StationSettingsTB>> GetAllAsync()
        {
            return dalService.GetAll<StationSettingsTB>();
        }
        public async Task<StationSettingsTB?> SaveAsync(StationSettingsTB data)
        {
            return dalService.Save<StationSettingsTB>(data);
        }
        public async Task<StationSettingsTB?> DeleteAsync(Guid id)
        {
            return dalService.Delete<StationSettingsTB>(id);
        }
        public async Task<StationSettingsTB?> GetFirstAsync()
        {
            return dalService.First<StationSettingsTB>();
        }
        public async Task<string> GetDeviceIdNumber()
        {
            // Created once and saved, so later launches reuse the same id. TimedHostedService
            // parses it as a Guid.
            var deviceId = Preferences.Get("DeviceId", string.Empty);
            if (string.IsNullOrWhiteSpace(deviceId) || string.IsNullOrWhiteSpace(deviceId))
            {
                deviceId = Guid.NewGuid().ToString();
                Preferences.Set("DeviceId", deviceId);
            }
            return deviceId;
        }
    }
}
