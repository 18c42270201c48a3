/*
 * Transfer shape of a modifier: a name and an attachment picture.
 */
namespace DBModel
{
    public class ModifierDTO : SystemId
    {
        public ModifierDTO()
        {
        }
        public String Name { get; set; }
        public AttachmentTB Attachment { get; set; } = new AttachmentTB();
    }
}
