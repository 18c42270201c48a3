/*
 * Defines request and response shapes for a card gateway and its payment terminals. These cover
 * authorization from an order and card token, merchant validation, void, surcharge lookup, and
 * terminal connect, ping, disconnect, authorize and tip exchanges. Responses use lowercase
 * Newtonsoft JsonProperty keys, and every amount here is carried as a string rather than a
 * decimal. Terminal requests identify the device by hsn together with a merchant id.
 */
using Newtonsoft.Json;

namespace DBModel.Models
{
    public class PaymentGatewayModel
    {

    }

    /// <summary>
    /// Combines the order being paid with the card token to authorize it against.
    /// </summary>
    public class AuthModel
    {
        public OrderDTO order { get; set; }
        public string cardToken { get; set; }
    }

    /// <summary>
    /// Keys map one-to-one to lowercase JSON names; enabled is the only non-string field.
    /// </summary>
    public class ValidateMerchantIdResponse
    {
        [JsonProperty("site")]
        public string site { get; set; }

        [JsonProperty("acctupdater")]
        public string acctupdater { get; set; }

        [JsonProperty("cvv")]
        public string cvv { get; set; }

        [JsonProperty("cardproc")]
        public string cardproc { get; set; }

        [JsonProperty("fee_type")]
        public string fee_type { get; set; }

        [JsonProperty("enabled")]
        public bool enabled { get; set; }

        [JsonProperty("echeck")]
        public string echeck { get; set; }

        [JsonProperty("merchid")]
        public string merchid { get; set; }

        [JsonProperty("avs")]
        public string avs { get; set; }
    }

    /// <summary>
    /// Has no attributes, so keys follow property names, and amount is sent as a string.
    /// </summary>
    public class VoidModelRequest
    {
        public string merchid { get; set; }
        public string retref { get; set; }
        public string amount { get; set; }
    }


    public class SurchargeResponse
    {
        public string token { get; set; }
        public string postal { get; set; }
        public string fee_amount { get; set; }
    }

    /// <summary>
    /// Identifies the terminal by hsn under a merchant; the three flags are false unless set.
    /// </summary>
    public class DeviceAuthModelRequest
    {
        public string merchantId { get; set; }
        public string hsn { get; set; }
        public string amount { get; set; }
        public bool includeSignature { get; set; }
        public bool beep { get; set; }
        public bool capture { get; set; }
    }

    /// <summary>
    /// Only properties with a JsonProperty attribute get an explicit key; token and the orderId,
    /// fee and receiptData members use their property names.
    /// </summary>
    public class DeviceAuthModelResponse
    {
        public string token { get; set; }
        [JsonProperty("expiry")]
        public string expiry { get; set; }
        [JsonProperty("signature")]
        public string signature { get; set; }
        [JsonProperty("name")]
        public string name { get; set; }
        [JsonProperty("batchid")]
        public string batchid { get; set; }
        [JsonProperty("retref")]
        public string retref { get; set; }
        [JsonProperty("avsresp")]
        public string avsresp { get; set; }
        [JsonProperty("respproc")]
        public string respproc { get; set; }
        [JsonProperty("amount")]
        public string amount { get; set; }
        [JsonProperty("resptext")]
        public string resptext { get; set; }
        [JsonProperty("authcode")]
        public string authcode { get; set; }
        [JsonProperty("respcode")]
        public string respcode { get; set; }
        [JsonProperty("merchid")]
        public string merchid { get; set; }
        [JsonProperty("cvvresp")]
        public string cvvresp { get; set; }
        /// <summary>
        /// bininfo and emvtagdata differ from their property names only by case, and the attribute
        /// pins the exact key.
        /// </summary>
        [JsonProperty("bininfo")]
        public BinInfo binInfo { get; set; }
        [JsonProperty("respstat")]
        public string respstat { get; set; }
        [JsonProperty("emvtagdata")]
        public string emvTagData { get; set; }
        [JsonProperty("tokenExpired")]
        public bool tokenExpired { get; set; }
        /// <summary>
        /// acctid is read as an int, so a non-numeric value in the JSON fails deserialization.
        /// </summary>
        [JsonProperty("acctid")]
        public int acctid { get; set; }
        [JsonProperty("profileid")]
        public string profileid { get; set; }
        [JsonProperty("entrymode")]
        public string entrymode { get; set; }
        [JsonProperty("bintype")]
        public string bintype { get; set; }

        public string orderId { get; set; }
        public string fee_authcode { get; set; }
        public string fee_amount { get; set; }
        public string fee_format { get; set; }
        public string fee_merchid { get; set; }
        public string fee_type { get; set; }
        public string fee_value { get; set; }
        public string fee_retref { get; set; }
        public Receipt receiptData { get; set; }
    }

    /// <summary>
    /// hsn and merchantId pick the terminal; force is passed along as a flag.
    /// </summary>
    public class DeviceConnectModelRequest
    {
        public string hsn { get; set; }
        public string merchantId { get; set; }
        public bool force { get; set; }
    }

    /// <summary>
    /// Same hsn and merchantId pair as the connect request, without force.
    /// </summary>
    public class DevicePingModelRequest
    {
        public string hsn { get; set; }
        public string merchantId { get; set; }
    }

    public class DevicePingModelResponse
    {
        public bool connected { get; set; }
    }

    public class DeviceDisconnectModelRequest
    {
        public string hsn { get; set; }
        public string merchantId { get; set; }
    }

    /// <summary>
    /// Amount, tip and total come back as strings.
    /// </summary>
    public class DeviceTipModelResponse
    {
        public string amount { get; set; }
        public string tip { get; set; }
        public string total { get; set; }
    }
    public class UserFields
    {
        public string UDF1 { get; set; }
        public string UDF2 { get; set; }
    }
}
