using DBModel.Enums;

namespace DBModel
{
    /// <summary>
    /// Button of the sale screen sections: what it does and how it looks
    /// </summary>
    public class ButtonFunctionDTO : SystemId
    {
        public ButtonFunctionDTO()
        {
        }
        public String Label { get; set; }
        public BtnFunctionType BtnFunctionType { get; set; }
        /// <summary>
        /// Id of the product or category the button opens
        /// </summary>
        public Guid? ButtonId { get; set; }
        public String Url { get; set; }
        /// <summary>
        /// Colours are kept as plain strings; no format is checked here.
        /// </summary>
        public string BgColor { get; set; }
        public string TxColor { get; set; }
    }
}
