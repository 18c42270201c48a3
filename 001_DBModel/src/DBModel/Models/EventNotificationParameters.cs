/*
 * Bundles the inputs for one event notification: its type plus an order, order item, customer,
 * license, user, notification package, order user and confirmation code, any of which may be left
 * null.
 */
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;

namespace DBModel.Models
{
    public class EventNotificationParameters
    {
        public EventNotificationType EventNotificationType { get; set; }
        public OrderDTO order { get; set; }
        public OrderItemDTO orderItem { get; set; }
        public CustomerTB customer { get; set; }
        public LicenseTB license { get; set; }
        public ApplicationUser user { get; set; }
        public NotificationPckTB notificationPackageClient { get; set; }
        public UserDTO orderUser { get; set; }
        public ConfirmationCodeDTO confirmationCode { get; set; }
        /// <summary>
        /// Nullable, so null means no day count was supplied, which differs from zero.
        /// </summary>
        public int? daysToExpire { get; set; }
    }
}
