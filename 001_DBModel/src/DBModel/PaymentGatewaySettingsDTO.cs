/*
 * Payment gateway settings: a surcharge percent, the gateway type, and CardPointe and DataCap
 * settings objects that start empty.
 */
using DBModel.Enums;

namespace DBModel
{
    public class PaymentGatewaySettingsDTO : SystemId
    {
        public PaymentGatewaySettingsDTO()
        {
        }
        public decimal SurchargePercent { get; set; }
        public PaymentGatewayType GatewayType { get; set; }
        public GateWayCardPointe CardPointe { get; set; } = new();
        public GateWayDataCap DataCap { get; set; } = new();
    }
}
