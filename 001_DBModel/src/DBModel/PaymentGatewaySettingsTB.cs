/*
 * Stores payment gateway settings: a surcharge percent, the selected gateway type, and credential
 * groups for two gateways. Both groups are created empty with each entity, so nested properties
 * can be set without first assigning the group.
 */
using DBModel.Enums;

namespace DBModel
{
    public class PaymentGatewaySettingsTB : SystemId
    {
        public PaymentGatewaySettingsTB()
        {
        }
        public decimal SurchargePercent { get; set; }
        public PaymentGatewayType GatewayType { get; set; }
        public GateWayCardPointe CardPointe { get; set; } = new();
        public GateWayDataCap DataCap { get; set; } = new();
    }
    /// <summary>
    /// Settings for one gateway: API and device API endpoints with their credentials, a merchant id
    /// and an iframe URL.
    /// </summary>
    public class GateWayCardPointe
    {
        public string ApiUrl { get; set; }
        public string IframeUrl { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string MID { get; set; }
        public string DeviceApiUrl { get; set; }
        public string DeviceApiKey { get; set; }
    }

    /// <summary>
    /// Settings for the other gateway: payment API and directory endpoints with keys, a merchant id
    /// and an iframe URL.
    /// </summary>
    public class GateWayDataCap
    {
        public string MID { get; set; }
        public string PayApi_Url { get; set; }
        public string PayApi_PublicKey { get; set; }
        public string PayApi_ApiKey { get; set; }
        public string IframeUrl { get; set; }
        public string DcDir_Url { get; set; }
        public string DcDir_AccountID { get; set; }
        public string DcDir_AuthCode { get; set; }
    }
}
