/*
 * Runs commands against a barcode scanner. ExecuteAsync answers Ping directly and sends
 * ReadBarcode to ReadBarcodeAsync, which reads text from a network endpoint, trims it and removes
 * a configured suffix. Failures and exceptions come back as a response with Error set and the
 * command's correlation id.
 */
using DBModel;
using DBModel.Enums;
using DBModel.DTO;
using System;
using System.Threading.Tasks;

namespace HardwareShared.Drivers;

public class ScannerDriver : IHardwareDeviceDriver
{
    public HardwareDeviceType DeviceType => HardwareDeviceType.Scanner;

    public async Task<HardwareResponseDTO> ExecuteAsync(HardwareDeviceDTO device, HardwareCommandDTO cmd)
    {
        // Built before the try so every return path, the catch included, carries the correlation
        // id.
        var resp = new HardwareResponseDTO { CorrelationId = cmd.CorrelationId };
        try
        {
            switch (cmd.Action)
            {
                case HardwareActionType.Ping:
                    resp.Success = true;
                    return resp;
                case HardwareActionType.ReadBarcode:
                    return await ReadBarcodeAsync(device, cmd, resp);
                default:
                    resp.Error = $"Unsupported action {cmd.Action} for scanner";
                    return resp;
            }
        }
        catch (Exception ex)
        {
            // Exceptions thrown while reading become a failed response rather than being rethrown.
            resp.Success = false;
            resp.Error = ex.Message;
            return resp;
        }
    }

    private async Task<HardwareResponseDTO> ReadBarcodeAsync(HardwareDeviceDTO device, HardwareCommandDTO cmd, HardwareResponseDTO resp)
    {
        var kind = AndroidPrinterPath.GetKind(device.ConnectionPath);
        // The timeout comes from the command's Scale block; when that block is null or its value
        // is not positive, 10000 ms is used.
        int timeout = cmd.Scale?.TimeoutMs > 0 ? cmd.Scale.TimeoutMs : 10000;
        if (kind == PrinterTransportKind.Network)
        {
            var ep = AndroidPrinterPath.GetNetworkEndpoint(device.ConnectionPath);
            if (ep == null)
            {
                resp.Error = "Invalid network endpoint";
                return resp;
            }

            // No request bytes are passed, unlike the scale driver; the reply text is taken as the
            // scanned code.
            string? code = await NetworkReader.QueryAsync(ep.Value.Host, ep.Value.Port, null, timeout);
            if (string.IsNullOrWhiteSpace(code))
            {
                resp.Error = "No scan received";
                return resp;
            }

            string placed = code.Trim();
            // Strip the configured suffix, if any.
            string? suffix = device.Config?.ScannerSuffix;
            // The suffix is checked after trimming and removed once: with suffix "#", a read of "
            // 12345#" becomes "12345". A missing or empty suffix leaves the code unchanged.
            if (!string.IsNullOrEmpty(suffix) && placed.EndsWith(suffix))
                placed = placed.Substring(0, placed.Length - suffix.Length);

            resp.Success = true;
            resp.ScanResult = placed;
            return resp;
        }

        // Only network scanners are supported.
        resp.Error = $"Scanner read over {kind} transport not implemented yet (use Network/TCP scanner)";
        return resp;
    }
}
