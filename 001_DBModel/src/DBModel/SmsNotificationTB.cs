/*
 * Holds one SMS message: sender, country code, destination number, body and delivery status, with
 * an optional business id and an unmapped recipient list.
 */
using DBModel.Attributes;
using DBModel.Enums;
using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class SmsNotificationTB : SystemId
    {
        public SmsNotificationTB()
        {
            // Replaces the list the initializer already made, so Recipients starts as an empty
            // list, not null, on construction.
            Recipients = new List<RecipientSms>();
		}
		[NotMapped]
		public List<DBModel.Models.RecipientSms> Recipients { get; set; } = new List<RecipientSms>();
        public Guid? BusinessId { get; set; }
        /// <summary>
        /// From phone number 
        /// </summary>
        public String From { get; set; }
        public String ContryCode { get; set; }
        /// <summary>
        /// To phone number
        /// </summary>
        public String PhoneNumber { get; set; }
        /// <summary>
        /// Text Message
        /// </summary>
        public String Body { get; set; }
        public NotificationStatus NotificationStatus	   { get; set; } 
	} 
}
