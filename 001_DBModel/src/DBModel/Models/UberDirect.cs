/*
 * Request and response shapes for delivery quotes and deliveries. A quote request gives pickup and
 * dropoff addresses, coordinates, time windows, phone numbers and a manifest value, and the quote
 * reply returns an id, fee and durations. A delivery request and its reply both carry a quote_id,
 * and the reply adds courier, pickup and dropoff objects, status and tracking fields. Timestamps
 * are kept as strings, money amounts as int, and snake_case names as they stand.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class UberDirectModel
    {
    }

    /// <summary>
    /// An error shape with only error and error_description, both nullable; UberErrorResponseModel
    /// is a different shape with code, message, kind and a metadata details string.
    /// </summary>
    public class UberAccessTokenErrorModel
    {
        public string? error { get; set; }
        public string? error_description { get; set; }
    }

    public class UberQuoteRequestModel
    {
        public string pickup_address { get; set; }
        public string dropoff_address { get; set; }

        /// <summary>
        /// Coordinates are doubles kept alongside the address strings; when left unset their value
        /// is 0, not null.
        /// </summary>
        public double pickup_latitude { get; set; }
        public double pickup_longitude { get; set; }

        public double dropoff_latitude { get; set; }
        public double dropoff_longitude { get; set; }
        /// <summary>
        /// Ready and deadline times are plain strings; no format is enforced here.
        /// </summary>
        public string pickup_ready_dt { get; set; }
        public string pickup_deadline_dt { get; set; }
        public string dropoff_ready_dt { get; set; }
        public string dropoff_deadline_dt { get; set; }
        public string pickup_phone_number { get; set; }
        public string dropoff_phone_number { get; set; }
        /// <summary>
        /// manifest_total_value is an int, so any fractional amount has to be converted before it
        /// is assigned.
        /// </summary>
        public int manifest_total_value { get; set; }
        public string external_store_id { get; set; }
    }
    public class UberQuoteResponseModel
    {
        public string kind { get; set; }
        public string id { get; set; }
        public string created { get; set; }
        public string expires { get; set; }
        /// <summary>
        /// fee is an int, and currency and currency_type sit beside it as strings; no conversion
        /// happens in this class.
        /// </summary>
        public int fee { get; set; }
        public string currency { get; set; }
        public string currency_type { get; set; }
        public string? dropoff_eta { get; set; }
        public int duration { get; set; }
        public int pickup_duration { get; set; }
        public string? dropoff_deadline { get; set; }
    }

    public class UberErrorResponseModel
    {
        public string code { get; set; }
        public string message { get; set; }
        public string kind { get; set; }
        public UberMetadata metadata { get; set; }
    }

    public class UberMetadata
    {
        public string details { get; set; }
    }

    public class UberCreateDeliveryRequestModel
    {
        public string pickup_name { get; set; }
        public string pickup_address { get; set; }
        public string pickup_phone_number { get; set; }
        public string dropoff_name { get; set; }
        public string dropoff_address { get; set; }
        public string dropoff_phone_number { get; set; }
        public List<UberManifestItem> manifest_items { get; set; }
        public string pickup_business_name { get; set; }
        public string quote_id { get; set; }
        /// <summary>
        /// Only the pickup times are nullable here; dropoff_ready_dt is a non-nullable string, and
        /// manifest_items has no initializer.
        /// </summary>
        public string? pickup_ready_dt { get; set; }
        public string? pickup_deadline_dt { get; set; }
        public string dropoff_ready_dt { get; set; }
    }
    public class UberCreateDeliveryResponseModel
    {
        public string id { get; set; }
        public string quote_id { get; set; }
        public bool complete { get; set; }
        /// <summary>
        /// courier and dropoff are nullable and pickup is not, but none of the three has an
        /// initializer, so all start null.
        /// </summary>
        public UberCourier? courier { get; set; }
        public bool courier_imminent { get; set; }
        public string created { get; set; }
        public string currency { get; set; }
        public string? deliverable_action { get; set; }
        public UberDropoff? dropoff { get; set; }
        public string? dropoff_deadline { get; set; }
        public string? dropoff_eta { get; set; }
        public string dropoff_identifier { get; set; }
        public string? dropoff_ready { get; set; }
        public string external_id { get; set; }
        public int fee { get; set; }
        public string kind { get; set; }
        public bool live_mode { get; set; }
        public UberPickup pickup { get; set; }
        public string? pickup_deadline { get; set; }
        public string? pickup_eta { get; set; }
        public string pickup_ready { get; set; }
        public string status { get; set; }
        public int tip { get; set; }
        public string tracking_url { get; set; }
        public string undeliverable_action { get; set; }
        public string? undeliverable_reason { get; set; }
        public string updated { get; set; }
        public string? uuid { get; set; }
        public string? batch_id { get; set; }
    }
}
