/*
 * Opens a cash drawer by one of two routes. When a remote receipt device is assigned and the
 * SignalR hub is connected, the hardware command service is asked to open it. Otherwise a fixed
 * byte sequence is sent to the configured local receipt printer over the raw transport. The
 * parameterless OpenAsync picks the route, and the overload does the local send. Failures are
 * logged and returned as false rather than thrown.
 */
using System.Linq;
using System.Threading.Tasks;
using DBModel;
using DBModel.DTO;
using Pos.Helper;
using ShareServices.ClientServices;

namespace Pos.Services
{
    public class CashDrawerService : ICashDrawerService
    {
        /// <summary>
        /// Byte sequence written unchanged on every local open; the static array is shared by all
        /// instances, so altering its contents would affect every send.
        /// </summary>
        private static readonly byte[] DrawerOpenCommand =
        {
            27, 112, 0, 50, 250
        };

        private readonly IPrinterSettingsService printerSettingsService;
        private readonly IRawPrinterTransport rawTransport;
        private readonly IRemotePrinterService remotePrinterService;
        private readonly IHardwareCommandService hardwareCommandService;
        private readonly ISignalRNotificationsService signalRNotificationsService;

        public CashDrawerService(
            IPrinterSettingsService printerSettingsService,
            IRawPrinterTransport rawTransport,
            IRemotePrinterService remotePrinterService,
            IHardwareCommandService hardwareCommandService,
            ISignalRNotificationsService signalRNotificationsService)
        {
            this.printerSettingsService = printerSettingsService;
            this.rawTransport = rawTransport;
            this.remotePrinterService = remotePrinterService;
            this.hardwareCommandService = hardwareCommandService;
            this.signalRNotificationsService = signalRNotificationsService;
        }

        // The remote receipt device, or null when none is assigned or the hub
        // is not connected, so the drawer falls back to the local printer.
        private HardwareDeviceDTO GetRemoteDevice()
        {
            HardwareDeviceDTO device = remotePrinterService?.GetReceiptDevice();

            if (device == null)
            {
                return null;
            }

            // Any state other than Connected counts as unavailable, including a missing service or
            // hub connection, because the null-conditional chain then yields null.
            if (signalRNotificationsService?.HubConnection?.State != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
            {
                PosLog.Warn($"Remote hub '{device.Name}' selected but hub is {signalRNotificationsService?.HubConnection?.State.ToString() ?? "unavailable"}; opening the local drawer.");

                return null;
            }

            return device;
        }

        public async Task<bool> OpenAsync()
        {
            try
            {
                HardwareDeviceDTO remoteDevice = GetRemoteDevice();

                if (remoteDevice != null)
                {
                    HardwareResponseDTO response = await hardwareCommandService.OpenDrawerAsync(remoteDevice);

                    // A null response and Success false both count as failure, and the local
                    // printer is not tried afterwards.
                    bool opened = response?.Success == true;

                    if (!opened)
                    {
                        PosLog.Warn("Remote drawer did not open: " + (response?.Error ?? "no response from the hub."));
                    }

                    return opened;
                }

                PrinterTB printer = await printerSettingsService.GetReceiptPrinterAsync();

                if (printer == null)
                {
                    // No configured receipt printer means there is nothing to open, so this
                    // returns false without logging.
                    return false;
                }

                // The overload repeats its own path check and exception handling.
                return await OpenAsync(printer);
            }
            catch (System.Exception ex)
            {
                // Exceptions from either route, including the remote call, are logged and turned
                // into false.
                PosLog.Warn("OpenAsync", ex);
            }

            return false;
        }

        public async Task<bool> OpenAsync(PrinterTB printer)
        {
            try
            {
                // A null printer or an empty path returns false before the transport is called.
                if (string.IsNullOrEmpty(printer?.PrinterPath))
                {
                    return false;
                }

                // Returns whatever the transport reports; a thrown exception is caught below and
                // becomes false.
                return await rawTransport.SendAsync(printer, DrawerOpenCommand);
            }
            catch (System.Exception ex)
            {
                PosLog.Warn("OpenAsync", ex);
            }

            return false;
        }
    }
}
