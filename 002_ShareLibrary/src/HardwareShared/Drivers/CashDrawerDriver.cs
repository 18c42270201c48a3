/*
 * Carries out cash-drawer commands. An open request sends the shared ESC/POS drawer-open bytes
 * through the raw transport to the device's ConnectionPath. Test and status requests succeed
 * without any I/O. Any exception becomes a failed response that carries the exception message.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Enums;

namespace HardwareShared.Drivers;

public class CashDrawerDriver : IHardwareDeviceDriver
{
    private readonly IRawHardwareTransport transport;

    public HardwareDeviceType DeviceType => HardwareDeviceType.CashDrawer;

    public CashDrawerDriver(IRawHardwareTransport transport)
    {
        this.transport = transport;
    }

    public async Task<HardwareResponseDTO> ExecuteAsync(HardwareDeviceDTO device, HardwareCommandDTO cmd)
    {
        // The response echoes the command's CorrelationId, so a reply can be matched to its
        // request even when it reports a failure.
        var resp = new HardwareResponseDTO { CorrelationId = cmd.CorrelationId };
        try
        {
            switch (cmd.Action)
            {
                case HardwareActionType.TestDevice:
                case HardwareActionType.GetDeviceStatus:
                    resp.Success = true;
                    break;
                case HardwareActionType.OpenDrawer:
                    resp.Success = await transport.SendAsync(device.ConnectionPath, EscPosCommands.DrawerOpen);
                    if (!resp.Success) resp.Error = "Drawer command failed";
                    break;
                default:
                    // Unknown actions set only Error, and Success keeps its initial value.
                    resp.Error = $"Unsupported action {cmd.Action} for cash drawer";
                    break;
            }
            return resp;
        }
        catch (Exception ex)
        {
            resp.Success = false;
            resp.Error = ex.Message;
            return resp;
        }
    }
}
