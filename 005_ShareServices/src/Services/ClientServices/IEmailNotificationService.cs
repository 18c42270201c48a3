/*
 * Declares search, lookup, save and delete over the EmailNotificationTB entity, plus a call that
 * returns a DashBoardModel.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IEmailNotificationService
{
    Task<GenericModel<EmailNotificationTB>> SearchAsync(GenericModel<EmailNotificationTB> request);
    Task<EmailNotificationTB?> GetAsync(Guid id);
    Task<EmailNotificationTB?> SaveAsync(EmailNotificationTB model);
    Task<EmailNotificationTB?> DeleteAsync(Guid id);
    Task<DashBoardModel> GetDashBoardDataAsync();
}
