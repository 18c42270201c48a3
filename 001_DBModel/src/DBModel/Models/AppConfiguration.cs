/*
 * Holds two settable URL strings, one for the API and one for payments.
 */
namespace DBModel.Models
{
    public class AppConfiguration
    {
        public AppConfiguration()
        {
        }
        public string ApiUrl { get; set; }
        public string PaymentUrl { get; set; }
    }
}
