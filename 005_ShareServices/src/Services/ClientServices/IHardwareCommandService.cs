/*
 * Sends commands to hardware devices and returns a nullable HardwareResponseDTO. The general
 * SendCommandAsync accepts an optional timeout, while the remaining calls target a
 * HardwareDeviceDTO to open a drawer, print a test receipt, or run print jobs tied to an order id
 * or a shift report request.
 */
using System;
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IHardwareCommandService
{
    Task<HardwareResponseDTO?> SendCommandAsync(HardwareCommandDTO cmd, TimeSpan? timeout = null);
    Task<HardwareResponseDTO?> OpenDrawerAsync(HardwareDeviceDTO device);
    Task<HardwareResponseDTO?> PrintReceiptTestJobAsync(HardwareDeviceDTO device);
    Task<HardwareResponseDTO?> PrintOrderReceiptJobAsync(HardwareDeviceDTO device, Guid orderId);
    Task<HardwareResponseDTO?> PrintOrderReceiptNoTotalsJobAsync(HardwareDeviceDTO device, Guid orderId);
    Task<HardwareResponseDTO?> PrintSelectedLabelsJobAsync(HardwareDeviceDTO device, Guid orderId);
    Task<HardwareResponseDTO?> PrintKitchenProductsJobAsync(HardwareDeviceDTO device, Guid orderId, Guid? virtualPrinterId);
    Task<HardwareResponseDTO?> PrintOrderNumberJobAsync(HardwareDeviceDTO device, Guid orderId);
    Task<HardwareResponseDTO?> PrintShiftReportJobAsync(HardwareDeviceDTO device, RptEmployeeShiftRequest model);
}
