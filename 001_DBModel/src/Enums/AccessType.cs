/*
 * Lists the two login methods, each with a display label.
 */
using System.ComponentModel;

namespace DBModel.Enums;

public enum AccessType
{
    [Description("UserName and Password")]
    UserPass,
    [Description("User ID")]
    UserID
}
