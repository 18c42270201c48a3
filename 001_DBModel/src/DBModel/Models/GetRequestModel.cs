namespace DBModel.Models
{
    /// <summary>
    /// Each scope id is nullable, so an omitted id stays null instead of becoming zero.
    /// </summary>
    public class GetRequestModel
    {
        /// <summary>Optional filter string.</summary>
        public string filter { get; set; }

        /// <summary>Optional project identifier for scoped queries.</summary>
        public long? projectId { get; set; }

        /// <summary>Optional group model identifier for scoped queries.</summary>
        public long? groupModelId { get; set; }

        /// <summary>Optional model identifier for scoped queries.</summary>
        public long? modelId { get; set; }

        /// <summary>Optional customer identifier for scoped queries.</summary>
        public long? customerId { get; set; }
    }
}
