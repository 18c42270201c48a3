/*
 * Declares the asynchronous contract for SmsNotificationTB records: a GenericModel search,
 * Guid-keyed get, save and delete, and a parameterless call that returns a DashBoardModel.
 */
using DBModel.Models;
using DBModel;

namespace ShareServices.ClientServices;

public interface ISmsNotificationService
{
	Task<GenericModel<SmsNotificationTB>> SearchAsync(GenericModel<SmsNotificationTB> request);
	Task<SmsNotificationTB> GetAsync(Guid id);
	Task<SmsNotificationTB> SaveAsync(SmsNotificationTB model);
	Task<SmsNotificationTB> DeleteAsync(Guid id);
    Task<DashBoardModel> GetDashBoardDataAsync(); 
}
