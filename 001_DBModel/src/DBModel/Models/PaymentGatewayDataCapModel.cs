/*
 * Defines JSON shapes for the DataCap EMV and PayApi exchanges. An EMV request nests TStream, then
 * Transaction, then Amount, and the response wraps an RStream. PayApi credit requests carry money
 * as strings with default zero tip and fee. The EMV types are named with System.Text.Json
 * attributes and the PayApi responses with Newtonsoft ones, and each attribute only affects its
 * own library's serializer.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace DBModel.Models
{
    public class PaymentGatewayDataCapModel
    {

    }

    public class DataCap_EMVRequest
    {
        [JsonPropertyName("TStream")] public DataCap_TStream TStream { get; set; }
    }

  public class DataCap_Amount
    {
        /// <summary>
        /// Purchase uses a System.Text.Json attribute while SurchargeWithLookup uses a Newtonsoft
        /// one; both keep the property's own name, so default settings give the same keys with
        /// either serializer.
        /// </summary>
        [JsonPropertyName("Purchase")] public decimal Purchase { get; set; }
        [JsonProperty("SurchargeWithLookup")] public decimal SurchargeWithLookup { get; set; }
    }

    public class DataCap_Transaction
    {
        [JsonPropertyName("MerchantID")] public string MerchantID { get; set; }
        [JsonPropertyName("TranCode")] public string TranCode { get; set; }
        [JsonPropertyName("InvoiceNo")] public string InvoiceNo { get; set; }
        [JsonPropertyName("RefNo")] public string RefNo { get; set; }
        [JsonPropertyName("Amount")] public DataCap_Amount Amount { get; set; }
        /// <summary>
        /// This and the next four defaults are fixed request values that stay in place unless a
        /// caller overwrites them.
        /// </summary>
        [JsonPropertyName("POSPackageID")] public string POSPackageID { get; set; } = "EMVClient:1.00";
        [JsonPropertyName("SequenceNo")] public string SequenceNo { get; set; } = "0010010010";
        [JsonPropertyName("OKAmount")] public string OKAmount { get; set; } = "Disallow_All";
        [JsonPropertyName("RecordNo")] public string RecordNo { get; set; } = "RecordNumberRequested";
        [JsonPropertyName("Frequency")] public string Frequency { get; set; } = "OneTime";
        [JsonPropertyName("TranDeviceID")] public string TranDeviceID { get; set; }
        /// <summary>
        /// AuthCode and AcqRefData carry no attribute and serialize under their property names.
        /// </summary>
        public string AuthCode { get; set; }
        public string AcqRefData { get; set; }
    }
    
    public class DataCap_TStream
    {
        [JsonPropertyName("Transaction")] public DataCap_Transaction Transaction { get; set; }
    }

    public class DataCap_EMVResponse
    {
        [JsonPropertyName("RStream")] public DataCap_RStream RStream { get; set; }
    }
    
    public class DataCap_PayApi_AcquireInitialApiKeyResponse
    {
        public string ResponseOrigin { get; set; }
        /// <summary>
        /// The Newtonsoft attributes map snake_case keys such as return_code and api_key;
        /// System.Text.Json ignores them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("return_code")] public string ReturnCode { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        [Newtonsoft.Json.JsonProperty("api_key")] public string ApiKey { get; set; }
    }

    public class DataCap_PayApi_CreditRequest
    {
        public string Token { get; set; }
        public string Amount { get; set; }
        public string InvoiceNo { get; set; }
        public string RefNo { get; set; }
        /// <summary>
        /// Amounts are strings, and these three defaults are sent unless overwritten.
        /// </summary>
        public string Tip { get; set; } = "0.00";
        public string PaymentFee { get; set; } = "0.00";
        public string PartialAuth { get; set; } = "Disallow";
    }

    public class DataCap_PayApi_CreditResponse
    {
        public string ResponseOrigin { get; set; }
        [Newtonsoft.Json.JsonProperty("return_code")] public string ReturnCode { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        public string Account { get; set; }
        public string Expiration { get; set; }
        public string Brand { get; set; }
        /// <summary>
        /// Newtonsoft maps the JSON key authcode to TranCode and AuthCode to AuthCode, so the two
        /// keys differ only by letter case.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("authcode")] public string TranCode { get; set; }
        [Newtonsoft.Json.JsonProperty("AuthCode")] public string AuthCode { get; set; }
        /// <summary>
        /// The retref key fills RefNo.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("retref")] public string RefNo { get; set; }
        public string InvoiceNo { get; set; }
        public string Amount { get; set; }
        public string Authorized { get; set; }
        public string Token { get; set; }
        public string Tip { get; set; }
    }

}
