/*
 * Defines the identity contract for entities, fixed values for the system device account, and the
 * user role enum, whose aliases collapse to two stored values.
 */
using DBModel.Models;
using System.ComponentModel;

namespace DBModel;
public interface Identity
{
    public Guid Id { get; }
    public bool Deleted { get; set; }
    public DateTime UpdatedDate { get; set; }
    public DateTime CreatedDate { get; set; }
}

public static class SystemAccounts
{
    public const string DeviceLoginId = "systemDeviceId";
    public const string DeviceUserName = "systemdevice";
    public const string DeviceEmail    = "systemdevice@system.local";
}

/// <summary>
/// ADMIN and Administrador parse to Admin (1) and General to Employee (0), so only two distinct
/// values exist.
/// </summary>
public enum enumUserRoleType
{
    [Description("Employee")]
    Employee = 0,
    [Description("Admin")]
    Admin = 1,
    [Description("Admin")]
    ADMIN = Admin,
    [Description("Admin")]
    Administrador = Admin,
    [Description("Employee")]
    General = Employee
}
