/*
 * Customer id and client credentials for the Uber Direct delivery service.
 */
namespace DBModel
{
    public class UberDirectSettingsDTO : SystemId
    {
        public UberDirectSettingsDTO()
        {
        }
        public String CustomerID { get; set; }
        public String ClientID { get; set; }
        public String ClientSecret { get; set; }
    }
}
