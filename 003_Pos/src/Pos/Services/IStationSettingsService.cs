/*
 * Declares an asynchronous data-access contract for station settings records keyed by Guid, plus a
 * call that returns a device identifier as a string.
 */
using DBModel;
using DBModel.Models;

namespace Pos.Services
{

    public interface IStationSettingsService
    {
        Task<GenericModel<StationSettingsTB>> SearchAsync(GenericModel<StationSettingsTB> model);
        Task<StationSettingsTB> GetAsync(Guid id);
        Task<List<StationSettingsTB>> GetAllAsync();
        Task<StationSettingsTB> SaveAsync(StationSettingsTB data);
        Task<StationSettingsTB> DeleteAsync(Guid id);
        Task<StationSettingsTB> GetFirstAsync();
        Task<string> GetDeviceIdNumber();
    }
}
