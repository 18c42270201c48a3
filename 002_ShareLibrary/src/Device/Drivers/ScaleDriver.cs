/*
 * Handles scale commands by action: a ping succeeds at once, and a weight read queries a network
 * scale over TCP and parses its text reply into weight, unit and stability. Any other action or
 * transport gives an error response. Every path returns one response object carrying the command's
 * correlation id, and exceptions become an error message instead of propagating.
 */
using DBModel;
using DBModel.Enums;
using DBModel.DTO;
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace HardwareShared.Drivers;

public class ScaleDriver : IHardwareDeviceDriver
{
    public HardwareDeviceType DeviceType => HardwareDeviceType.Scale;

    public async Task<HardwareResponseDTO> ExecuteAsync(HardwareDeviceDTO device, HardwareCommandDTO cmd)
    {
        var resp = new HardwareResponseDTO { CorrelationId = cmd.CorrelationId };
        try
        {
            switch (cmd.Action)
            {
                case HardwareActionType.Ping:
                    resp.Success = true;
                    return resp;
                case HardwareActionType.ReadWeight:
                    return await ReadWeightAsync(device, cmd, resp);
                default:
                    resp.Error = $"Unsupported action {cmd.Action} for scale";
                    return resp;
            }
        }
        catch (Exception ex)
        {
            resp.Success = false;
            resp.Error = ex.Message;
            return resp;
        }
    }

    // Extracts the first signed decimal weight from scale output, e.g. "ST,GS,+ 12.34 kg" -> 12.34.
    static readonly Regex WeightRegex = new Regex(@"([-+]? *\d+(?:\.\d+)?)\s*(lb|kg|g|oz)?", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    private async Task<HardwareResponseDTO> ReadWeightAsync(HardwareDeviceDTO device, HardwareCommandDTO cmd, HardwareResponseDTO resp)
    {
        // A missing Scale section, or a timeout of zero or below, falls back to 5000 ms.
        int timeout = cmd.Scale?.TimeoutMs > 0 ? cmd.Scale.TimeoutMs : 5000;
        var kind = AndroidPrinterPath.GetKind(device.ConnectionPath);
        if (kind == PrinterTransportKind.Network)
        {
            var ep = AndroidPrinterPath.GetNetworkEndpoint(device.ConnectionPath);
            if (ep == null)
            {
                resp.Error = "Invalid network endpoint";
                return resp;
            }

            // The command sent is the configured protocol with a carriage return appended, or
            // "W\r" when none is set; e.g. a configured "P" sends "P\r".
            var protocol = string.IsNullOrWhiteSpace(device.Config?.ScaleProtocol) ? "W\r" : device.Config!.ScaleProtocol + "\r";
            string? reply = await NetworkReader.QueryAsync(ep.Value.Host, ep.Value.Port, Encoding.ASCII.GetBytes(protocol), timeout);
            if (string.IsNullOrWhiteSpace(reply))
            {
                resp.Error = "No response from scale";
                return resp;
            }

            Match m = WeightRegex.Match(reply);
            // Spaces between sign and digits are removed before parsing with the invariant
            // culture, so "+ 12.34" becomes 12.34 whatever the device's locale.
            if (!m.Success || !decimal.TryParse(m.Groups[1].Value.Replace(" ", ""), CultureInfo.InvariantCulture, out decimal weight))
            {
                resp.Error = "Could not parse weight from: " + reply.Trim();
                return resp;
            }

            resp.Success = true;
            // Unit is lowercased from the reply and defaults to lb when the reply names none;
            // Stable is false only when the trimmed reply starts with US in any case.
            resp.ScaleResult = new HardwareScaleResult
            {
                Weight = weight,
                Unit = m.Groups[2].Success ? m.Groups[2].Value.ToLowerInvariant() : "lb",
                // "US" (unstable) leads the reply while the load is still settling.
                Stable = !reply.TrimStart().StartsWith("US", StringComparison.OrdinalIgnoreCase)
            };
            return resp;
        }

        // Only network scales are supported.
        resp.Error = $"Scale read over {kind} transport not implemented yet (use Network/TCP scale)";
        // Every non-network transport ends here, with the transport kind named in the error.
        return resp;
    }
}
