/*
 * Receipt fields held entirely as strings, including dateTime and items, so callers format them
 * before assigning.
 */
namespace DBModel.Models
{
	public class Receipt
	{
		public string address1 { get; set; }
		public string address2 { get; set; }
		public string dateTime { get; set; }
		public string dba { get; set; }
		public string footer { get; set; }
		public string header { get; set; }
		public string items { get; set; }
		public string nameOnCard { get; set; }
		public string orderNote { get; set; }
		public string phone { get; set; }
	}
}
