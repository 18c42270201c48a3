/*
 * Groups one order's Uber delivery models: the quote request and response, the create-delivery
 * request and response, and the cancel response.
 */
namespace DBModel.Models
{
    public class OrderDeliveryModel
    {
        public UberQuoteRequestModel QuoteRequest { get; set; }
        public UberQuoteResponseModel QuoteResponse { get; set; }
        public UberCreateDeliveryRequestModel CreateDeliveryRequest { get; set; }
        public UberCreateDeliveryResponseModel CreateDeliveryResponse { get; set; }
        public UberCancelDeliveryResponseModel CancelDeliveryResponse { get; set; }
    }
}
