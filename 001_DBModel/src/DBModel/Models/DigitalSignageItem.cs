/*
 * One signage entry with an attachment, media type, video URL and display order.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class DigitalSignageItem
    {
        public DigitalSignageItem()
        {
            // Runs after the field initializer, so each new item ends with this second fresh Guid.
            Id = Guid.NewGuid();
        }
        public AttachmentTB Attachment { get; set; } = new AttachmentTB();
		public DigitalSignageMediaType MediaType { get; set; }
		public string VideoUrl { get; set; }
		public int Order { get; set; }
		public Guid Id { get; set; } = Guid.NewGuid();
	}
}
