/*
 * Holds a merchant id and an hsn, both optional strings.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class CancelDeviceAuthModelRequest
    {
        public string? merchantId { get; set; }
        public string? hsn { get; set; }
    }
}
