/*
 * An outgoing email request: to, cc and bcc recipient lists, a sender given by a numeric
 * email_address_id and a name, a subject, a body and attachments. None of the lists has an
 * initializer, so any list left unset stays null.
 */
namespace DBModel.Models
{
    public class TwillioEmailModel
    {
        public List<RecipientEmail> to { get; set; }
        public List<RecipientEmail> cc { get; set; }
        public List<RecipientEmail> bcc { get; set; }
        public From from { get; set; }
        public string subject { get; set; }
        public string body { get; set; }
        public List<NotifyAttachment> attachments { get; set; }
    }

    public class From
    {
        public int email_address_id { get; set; }
        public string name { get; set; }
    }
}
