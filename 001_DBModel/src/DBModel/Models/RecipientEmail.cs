/*
 * One email recipient: an address plus a display name, as used in the to, cc and bcc lists.
 */
namespace DBModel.Models
{
	public class RecipientEmail
	{
		public string email { get; set; }
		public string name { get; set; }
	}
}
