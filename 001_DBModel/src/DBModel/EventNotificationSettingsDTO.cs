namespace DBModel
{
    /// <summary>
    /// Mirrors EventNotificationSettingsTB member for member; values are copied across by name.
    /// </summary>
    public class EventNotificationSettingsDTO : SystemId
    {
        public EventNotificationSettingsDTO()
        {
        }
        public String ApiUrl { get; set; }
        public String ApiUserName { get; set; }
        public String ApiPsw { get; set; }
    }
}
