/*
 * Named role with a description and the list of permissions it grants.
 */
namespace DBModel
{
    public class RoleDTO : SystemId
    {
        public RoleDTO()
        {
        }
        public String Name { get; set; }
        public String Description { get; set; }
        public List<RolePermissionDTO> Permissions { get; set; }
    }
}
