/*
 * Declares search, lookup, full listing, save and delete that work directly on the
 * NotificationModuleTB entity.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface INotificationModuleService 
{
    Task<GenericModel<NotificationModuleTB>> SearchAsync(GenericModel<NotificationModuleTB> NotificationModule);
    Task<NotificationModuleTB?> GetAsync(Guid id);
    Task<List<NotificationModuleTB>> GetAllAsync();
    Task<NotificationModuleTB?> SaveAsync(NotificationModuleTB model);
    Task<NotificationModuleTB?> DeleteAsync(Guid id);
}
