/*
 * Declares operations on EventNotificationSettingsDTO records, including GetFirstAsync for
 * fetching one record without an id, along with sending notifications and searching the email and
 * SMS notification entities.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IEventNotificationSettingsService 
{
     Task<GenericModel<EventNotificationSettingsDTO>> SearchAsync(GenericModel<EventNotificationSettingsDTO> EventNotificationSettings);
     Task<EventNotificationSettingsDTO?> GetAsync(Guid id);
     Task<EventNotificationSettingsDTO?> GetFirstAsync();
     Task<EventNotificationSettingsDTO?> SaveAsync(EventNotificationSettingsDTO model);
     Task<EventNotificationSettingsDTO?> DeleteAsync(Guid id);
     /// <summary>
     /// Both send calls return an ApiResponse; the test send takes no parameters.
     /// </summary>
     Task<ApiResponse> SendEventNotificationAsync(EventNotificationParameters model);
     Task<ApiResponse> SendTestNotificationAsync();
     Task<GenericModel<EmailNotificationTB>> SearchEmailNotificationsAsync(GenericModel<EmailNotificationTB> model);
    Task<GenericModel<SmsNotificationTB>> SearchSmsNotificationsAsync(GenericModel<SmsNotificationTB> model);
}
