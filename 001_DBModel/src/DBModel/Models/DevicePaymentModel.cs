/*
 * Pairs an order payment model with POS terminal settings in one object.
 */
namespace DBModel.Models
{
    public class DevicePaymentModel
    {
        public OrderPaymentModel PaymentModel { get; set; }
        public PosTerminalSettingsTB PosTerminalSettings { get; set; }
    }
}
