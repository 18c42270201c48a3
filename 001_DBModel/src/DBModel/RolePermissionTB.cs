/*
 * One permission entry with a type and a two-factor flag; Name is read-only, not mapped, and comes
 * from the enum's description.
 */
using DBModel.Attributes;
using DBModel.Enums;
using DBModel.Extensions;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class RolePermissionTB : SystemId
    {
        public RolePermissionTB()
        {
        }

		public RolePermissionType PermissionType { get; set; } 
        [NotMapped]
		public string Name
		{
			get => PermissionType.GetDescription();
		}
        public bool TwoFactorAuth { get; set; }
    } 
}
