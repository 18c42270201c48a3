/*
 * An extended receipt shape that repeats the fields of Receipt without inheriting from it. It adds
 * an Emv block plus entry method, application label, Mode, PIN and Signature strings.
 */
using Newtonsoft.Json;

namespace DBModel.Models
{
    public class ReceiptObj
    {
        public string address1 { get; set; }
        public string address2 { get; set; }

        /// <summary>
        /// JsonProperty maps this property to a JSON key that contains a space, which a C#
        /// identifier cannot hold; EntryMethod is mapped the same way.
        /// </summary>
        [JsonProperty("Application Label")]
        public string ApplicationLabel { get; set; }

        public string dateTime { get; set; }
        public string dba { get; set; }
        public Emv emv { get; set; }

        [JsonProperty("Entry Method")]
        public string EntryMethod { get; set; }

        public string footer { get; set; }
        public string header { get; set; }
        public string items { get; set; }
        public string Mode { get; set; }
        public string nameOnCard { get; set; }
        public string orderNote { get; set; }
        public string phone { get; set; }
        public string PIN { get; set; }
        public string Signature { get; set; }
    }
}
