namespace DBModel;

/// <summary>
/// Name-only constants for the header names the WebAPI uses.
/// </summary>
public static class ApiHeaders
{
    /// <summary>
    /// HTTP header names match case-insensitively, so the casing of these values does not matter on
    /// the wire.
    /// </summary>
    public const string KitchenClaimedItems = "X-Kitchen-Claimed-Items";

    public const string DeviceId = "X-Device-Id";

    public const string DeviceSecret = "X-Device-Secret";
}
