/*
 * All commands go through SendCommandAsync, which posts the command as JSON and unwraps the hub's
 * answer from the server's ApiResponseDTO envelope. Each print method builds a HardwarePrintJob of
 * one kind and wraps it in a PrintJob command for the given device.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    /// <summary>
    /// Sends hardware commands (drawer, print jobs) to the server, which relays each one to the
    /// hardware hub the device is attached to and answers with the hub's response.
    /// </summary>
    public class HardwareCommandService : IHardwareCommandService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;

        public HardwareCommandService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            // Case-insensitive, so camel-case names in the server's JSON still bind to the DTO
            // properties.
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
        }

        /// <summary>
        /// Returns the envelope's Data whatever the HTTP status was; a null envelope or a null Data
        /// gives null.
        /// </summary>
        public async Task<HardwareResponseDTO?> SendCommandAsync(HardwareCommandDTO cmd, TimeSpan? timeout = null)
        {
            // With no timeout the token never cancels on its own, leaving only HttpClient's own
            // timeout. With one, for example five seconds, a slower post or body read throws
            // OperationCanceledException to the caller.
            using var cts = timeout.HasValue ? new CancellationTokenSource(timeout.Value) : new CancellationTokenSource();
            var jsonString = JsonSerializer.Serialize(cmd);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            // No status check here: the body is parsed either way, and a body that is not JSON
            // makes the deserializer throw.
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/HardwareCommand/SendCommandAsync", response, cts.Token);
            var content = await AuthResult.Content.ReadAsStringAsync(cts.Token);

            // The server answers the envelope on failure too, with the hub's (or its own) error in Data.
            var result = JsonSerializer.Deserialize<ApiResponseDTO<HardwareResponseDTO>>(content, _options);
            return result?.Data;
        }

        /// <summary>
        /// Sent with no timeout of its own, like every print method below.
        /// </summary>
        public Task<HardwareResponseDTO?> OpenDrawerAsync(HardwareDeviceDTO device)
            => SendCommandAsync(new HardwareCommandDTO { DeviceId = device.Id, Action = HardwareActionType.OpenDrawer });

        public Task<HardwareResponseDTO?> PrintReceiptTestJobAsync(HardwareDeviceDTO device)
            => PrintJobAsync(device, new HardwarePrintJob { Kind = PrintJobKind.TestPage });

        public Task<HardwareResponseDTO?> PrintOrderReceiptJobAsync(HardwareDeviceDTO device, Guid orderId)
            => PrintJobAsync(device, new HardwarePrintJob { Kind = PrintJobKind.Receipt, OrderId = orderId });

        public Task<HardwareResponseDTO?> PrintOrderReceiptNoTotalsJobAsync(HardwareDeviceDTO device, Guid orderId)
            => PrintJobAsync(device, new HardwarePrintJob { Kind = PrintJobKind.ReceiptNoTotals, OrderId = orderId });

        public Task<HardwareResponseDTO?> PrintSelectedLabelsJobAsync(HardwareDeviceDTO device, Guid orderId)
            => PrintJobAsync(device, new HardwarePrintJob { Kind = PrintJobKind.SelectedLabels, OrderId = orderId });

        /// <summary>
        /// A null virtualPrinterId is passed into the job as null.
        /// </summary>
        public Task<HardwareResponseDTO?> PrintKitchenProductsJobAsync(HardwareDeviceDTO device, Guid orderId, Guid? virtualPrinterId)
            => PrintJobAsync(device, new HardwarePrintJob { Kind = PrintJobKind.KitchenProducts, OrderId = orderId, VirtualPrinterId = virtualPrinterId });

        public Task<HardwareResponseDTO?> PrintOrderNumberJobAsync(HardwareDeviceDTO device, Guid orderId)
            => PrintJobAsync(device, new HardwarePrintJob { Kind = PrintJobKind.OrderNumber, OrderId = orderId });

        /// <summary>
        /// Carries the shift report request in ShiftModel instead of an order id.
        /// </summary>
        public Task<HardwareResponseDTO?> PrintShiftReportJobAsync(HardwareDeviceDTO device, RptEmployeeShiftRequest model)
            => PrintJobAsync(device, new HardwarePrintJob { Kind = PrintJobKind.ShiftMovement, ShiftModel = model });

        /// <summary>
        /// Only device.Id is read from the device. Action PrintJob is what separates these commands
        /// from the drawer command.
        /// </summary>
        private Task<HardwareResponseDTO?> PrintJobAsync(HardwareDeviceDTO device, HardwarePrintJob job)
            => SendCommandAsync(new HardwareCommandDTO { DeviceId = device.Id, Action = HardwareActionType.PrintJob, PrintJob = job });
    }
}
