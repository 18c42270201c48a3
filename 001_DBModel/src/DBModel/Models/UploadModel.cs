namespace DBModel.Models
{
    /// <summary>
    /// File to upload
    /// </summary>
    public class UploadModel
    {
        public string FileName { get; set; }
        public string ContentType { get; set; }
        /// <summary>
        /// This type does not dispose the stream; whoever opens it owns it.
        /// </summary>
        public Stream Data { get; set; }
    }
}
