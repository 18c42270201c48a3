/*
 * Stores customer id, client id and client secret strings for a delivery service account.
 */
namespace DBModel
{
    public class UberDirectSettingsTB : SystemId
    {
        public UberDirectSettingsTB()
        {
        }
        public String CustomerID { get; set; }
        public String ClientID { get; set; }
        public String ClientSecret { get; set; }
    } 
}
