/*
 * Declares client-side operations on NotificationPckTB: search, lookup, save and delete, an
 * initiate-and-complete authorization pair wrapped in ApiResponseDTO, a separate fetch and delete
 * by id, and the notification module list.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface INotificationPckClientService 
{

    Task<GenericModel<NotificationPckTB>> SearchAsync(GenericModel<NotificationPckTB> NotificationPackageLocal);
    Task<NotificationPckTB?> GetAsync(Guid id);
    Task<NotificationPckTB?> SaveAsync(NotificationPckTB model);
    Task<NotificationPckTB?> DeleteAsync(Guid id);
    Task<ApiResponseDTO<NotificationPckTB>> InitiateNotificationPckAuthAsync(NotificationPckTB model);
    Task<ApiResponseDTO<NotificationPckTB>> NotificationPckAuthAsync(NotificationPckTB model);
    Task<List<NotificationModuleTB>?> NotificationModuleGetAll();
    Task<NotificationPckTB?> GetNotificationPckAsync(Guid id);
    Task<NotificationPckTB?> DeleteNotificationPckAsync(Guid id);
}
