/*
 * Async CRUD and search over PosTerminalSettingsTB records: paged search through GenericModel,
 * lookup by id, list all, save, delete by id and fetch the first record.
 */
using DBModel;
using DBModel.Models;

namespace Pos.Services;

public interface IPosTerminalSettingsService
{
    Task<GenericModel<PosTerminalSettingsTB>> SearchAsync(GenericModel<PosTerminalSettingsTB> model);
    Task<PosTerminalSettingsTB> GetAsync(Guid id);
    Task<List<PosTerminalSettingsTB>> GetAllAsync();
    Task<PosTerminalSettingsTB> SaveAsync(PosTerminalSettingsTB data);
    Task<PosTerminalSettingsTB> DeleteAsync(Guid id);
    Task<PosTerminalSettingsTB> GetFirstAsync();
}
