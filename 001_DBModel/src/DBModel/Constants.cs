/*
 * Holds string constants: two sequence prefixes and key names for a cart order and a device id.
 */
namespace DBModel.Constants;
public class Constants
{
    public const string SequenceOrderId = "OR";
    public const string SequencePoOrderId = "PO";

    public const string CartOrderKey = "CartOrderKey";

    public const string DeviceId = "DeviceId";
}
