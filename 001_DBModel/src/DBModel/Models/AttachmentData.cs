/*
 * Wraps a list of attachments that the constructor starts empty, so it is not null until
 * reassigned.
 */
namespace DBModel.Models
{
    public class AttachmentData : SystemId
    {
        public AttachmentData()
        {
            LAttachments = new List<AttachmentTB>();
        }

        public virtual List<AttachmentTB> LAttachments { get; set; } 
    }
}
