namespace DBModel.Models
{
    /// <summary>
    /// Describes a stored upload. Its identity fields come from the SystemId base.
    /// </summary>
    public class FileUploadResult : SystemId
    {
        /// <summary>The absolute path where the file was stored on the server.</summary>
        public string AbsolutePath { get; set; }

        /// <summary>The relative path stored in the database (e.g. /app_files/uploads/{id}/{file}).</summary>
        public string Url { get; set; }

        /// <summary>The sanitized file name that was stored.</summary>
        public string FileName { get; set; }
    }
}
