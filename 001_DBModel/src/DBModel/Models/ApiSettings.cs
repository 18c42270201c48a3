/*
 * Holds one settable base URL string and nothing else.
 */
namespace DBModel.Models
{
    public class ApiSettings
    {
        public ApiSettings()
        {
        }
        public string BaseUrl { get; set; }
    }
}
