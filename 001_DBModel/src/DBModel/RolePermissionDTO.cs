using DBModel.Enums;
using DBModel.Extensions;

namespace DBModel
{
    public class RolePermissionDTO : SystemId
    {
        public RolePermissionDTO()
        {
        }
        public RolePermissionType PermissionType { get; set; }
        public string Name
        {
            get => PermissionType.GetDescription();
            set { }//To avoid JSON exception for writing only property when do not inform value
        }
        public bool TwoFactorAuth { get; set; }
    }
}
