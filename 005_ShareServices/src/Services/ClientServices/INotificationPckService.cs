/*
 * Declares operations over the NotificationPckTB entity, an authorization call that returns the
 * package in an ApiResponseDTO, and a NotificationPackDashboardModel that holds dashboard data.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface INotificationPckService 
{
     Task<GenericModel<NotificationPckTB>> SearchAsync(GenericModel<NotificationPckTB> NotificationPck);
     Task<NotificationPckTB?> GetAsync(Guid id);
     Task<List<NotificationPckTB>> GetAllAsync();
     Task<NotificationPckTB?> SaveAsync(NotificationPckTB model);
     Task<NotificationPckTB?> DeleteAsync(Guid id);
     Task<ApiResponseDTO<NotificationPckTB>> NotificationPackageAuthAsync(NotificationPckTB model);
     Task<NotificationPackDashboardModel> GetNotificationPackDashboard();
    }
