/*
 * Stored modifier with a name; its Attachment is held in memory only and is not mapped.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class ModifierTB : SystemId
    {
        public ModifierTB()
        {
        }
        public String Name { get; set; }
        [NotMapped]
        public AttachmentTB Attachment { get; set; } = new AttachmentTB();
    }
}
