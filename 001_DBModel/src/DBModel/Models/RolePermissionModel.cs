/*
 * Carries a single permission value from the RolePermissionType enum.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class RolePermissionModel
    {
        public RolePermissionType PermissionType { get; set; }
    }
}
