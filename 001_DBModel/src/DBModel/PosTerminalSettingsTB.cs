namespace DBModel
{
    public class PosTerminalSettingsTB : SystemId
    {
        public PosTerminalSettingsTB()
        {
        }
        /// <summary>
        /// Card terminal hardware serial number
        /// </summary>
        public string? HSN { get; set; }
        public string? ApiKey { get; set; }
    }
}
