/*
 * Describes one payment on an order: method, card token, amount with tip, surcharge and tax,
 * invoice number, optional HardWare_HSN and HardWare_ApiKey values and a location. It also carries
 * either the terminal's EMV response or the gateway API response, plus contact name, email and
 * phone.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class OrderPaymentModel
    {
        public PaymentMethodType PaymentMethodType { get; set; }
        public string cardToken { get; set; }
        public decimal Amount { get; set; }
        public decimal TipAmount { get; set; }
        public decimal SurchargeAmount { get; set; }
        public decimal SurchargePercent { get; set; }
        public decimal TaxAmount { get; set; }
        public bool Selected { get; set; }
        public string InvoiceNumber { get; set; }
        public string? HardWare_HSN { get; set; }
        public string? HardWare_ApiKey { get; set; }
        public Guid? LocationId { get; set; }
        public DataCap_EMVResponse EMVResponse { get; set; }
        public ApiGateWayResponse ApiGateWayResponse { get; set; }
        public string? CustomerName { get; set; } // restaurant name
        public string? ContactEmail { get; set; } // restaurant email
        public string? ContactPhoneNumber { get; set; } // restaurant phone number
    }
}
