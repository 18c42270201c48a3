namespace DBModel
{
    /// <summary>
    /// Mirrors EventNotificationSettingsDTO member for member; values are copied across by name.
    /// </summary>
    public class EventNotificationSettingsTB : SystemId
    {
        public EventNotificationSettingsTB()
        {
        }
        public String ApiUrl { get; set; }
        public String ApiUserName { get; set; }
        public String ApiPsw { get; set; }
    }
}
