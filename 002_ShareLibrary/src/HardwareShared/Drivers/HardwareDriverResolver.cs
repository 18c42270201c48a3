/*
 * Picks, from the injected set of drivers, the one that handles a given device type.
 */
using DBModel.Enums;

namespace HardwareShared.Drivers;

public class HardwareDriverResolver
{
    private readonly IEnumerable<IHardwareDeviceDriver> drivers;

    public HardwareDriverResolver(IEnumerable<IHardwareDeviceDriver> drivers)
    {
        this.drivers = drivers;
    }

    public IHardwareDeviceDriver? Resolve(HardwareDeviceType type)
    {
        // Returns null when no driver matches; with duplicates, the first in enumeration order
        // wins.
        return drivers.FirstOrDefault(d => d.DeviceType == type);
    }
}
