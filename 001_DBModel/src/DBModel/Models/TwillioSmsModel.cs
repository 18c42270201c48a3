/*
 * A batch of SMS messages, each with a destination, a source and a body string.
 */
namespace DBModel.Models
{
    public class TwillioSmsModel
    {
        /// <summary>
        /// Starts messages as an empty list, so callers can add to it without a null check.
        /// </summary>
        public TwillioSmsModel()
        {
            messages = new List<SmsMessage>();
        }
        public List<SmsMessage> messages { get; set; }
    }

    public class SmsMessage
    {
        public string to { get; set; }
        public string source { get; set; }
        public string body { get; set; }
    }
}
