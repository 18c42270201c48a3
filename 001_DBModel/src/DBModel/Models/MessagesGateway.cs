/*
 * Holds a single message string and nothing else.
 */
namespace DBModel.Models
{
	public class MessagesGateway
	{
		public string message { get; set; }
	}
}
