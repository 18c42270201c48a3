/*
 * Holds messaging settings: user name, email, API key id and URL strings, plus an integer email
 * id, all with no defaults.
 */
namespace DBModel.Models
{
    public class ClickSendConfiguration
    {
        public ClickSendConfiguration()
        {
        }

        public String UserName { get; set; }
        public String Email { get; set; }
        public String ApiKeyId { get; set; }
        public String Url { get; set; }
        public int EmailId { get; set; }
    }
}
