using DBModel.Enums;

namespace DBModel.Models
{
    public class EventNotification
    {
        public EventNotification()
        {
        }
        public EventNotificationType EventNotificationType { get; set; }
        /// <summary>
        /// By default all active by default
        /// </summary>
        public bool ActiveEmail { get; set; } = true;
        /// <summary>
        /// SMS, like email, starts enabled for every notification type.
        /// </summary>
        public bool ActiveSms { get; set; } = true;
    }
}
