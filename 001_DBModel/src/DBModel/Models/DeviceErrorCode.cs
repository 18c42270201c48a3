/*
 * Pairs an integer error code with its message text.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class DeviceErrorCode
    {
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
    }
}
