using System.Text.Json;
using DBModel;
using Microsoft.Maui.Storage;

namespace Pos.Services;

// Which hub printer (if any) receipt/label/order-number prints are routed to. With none selected
// the app keeps the normal local print path. The device is kept as a single stored record. See
// uses of GetReceiptDevice() in PrintDocumentsService.
public class RemotePrinterService : IRemotePrinterService
{
    private const string Key = "remote_receipt_device";

    // Read case-insensitively so the stored device matches regardless of property-name casing.
    private readonly JsonSerializerOptions _options = new()
    {
        PropertyNameCaseInsensitive = true,
    };

    public HardwareDeviceDTO GetReceiptDevice()
    {
        try
        {
            var raw = Preferences.Get(Key, string.Empty);
            // An empty or whitespace value means no hub printer is selected, so printing stays
            // local.
            return string.IsNullOrWhiteSpace(raw)
                ? null
                : JsonSerializer.Deserialize<HardwareDeviceDTO>(raw, _options);
        }
        catch { return null; }
    }

    public void SetReceiptDevice(HardwareDeviceDTO device)
    {
        // Passing null removes the stored device instead of storing an empty record.
        if (device is null) { Clear(); return; }
        Preferences.Set(Key, JsonSerializer.Serialize(device));
    }

    public void Clear()
        => Preferences.Remove(Key);
}
