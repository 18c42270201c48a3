namespace DBModel.Models
{
    /// <summary>
    /// Configuration options for Excel export operations.
    /// </summary>
    public class ExcelExportOptions
    {
        /// <summary>
        /// Gets or sets whether to auto-adjust column widths based on content.
        /// </summary>
        public bool AdjustColumnsToContent { get; set; } = true;

        /// <summary>
        /// Gets or sets whether to create an Excel table from the data range.
        /// </summary>
        public bool CreateTable { get; set; } = true;

        /// <summary>
        /// Gets or sets whether to apply auto filters to the header row.
        /// </summary>
        public bool AutoFilter { get; set; }

        /// <summary>
        /// Gets or sets the maximum width for any column (in characters).
        /// </summary>
        public double MaxColumnWidth { get; set; } = 50;

        /// <summary>
        /// Gets or sets the font name for all cells.
        /// </summary>
        public string FontName { get; set; } = "Calibri";

        /// <summary>
        /// Gets or sets the font size for all cells.
        /// </summary>
        public double FontSize { get; set; } = 11;

        /// <summary>
        /// Creates default export options.
        /// </summary>
        public static ExcelExportOptions Default() => new();
    }
}
