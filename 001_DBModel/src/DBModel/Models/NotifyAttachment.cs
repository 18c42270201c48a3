namespace DBModel.Models
{
    /// <summary>
    /// Attachment of an e-mail notification
    /// </summary>
    public class NotifyAttachment
    {
    }
}
