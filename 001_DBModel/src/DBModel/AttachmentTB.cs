using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class AttachmentTB : SystemId
    {
        public AttachmentTB()
        {
        }
        public String FullUrl { get; set; }
        [NotMapped]
        public bool HasPicture
        {
            get => !string.IsNullOrWhiteSpace(FullUrl);
            set { }//To avoid JSON exception for writing only property when do not inform value
        }
    }
}
