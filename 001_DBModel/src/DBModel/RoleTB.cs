/*
 * A named role with a description; its permissions list is not mapped, so it is not a column here
 * and starts null.
 */
using DBModel.Attributes;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class RoleTB : SystemId
    {
        public RoleTB()
        {
        }
        public String Name { get; set; }
        public String Description { get; set; }
        [NotMapped]
		public List<RolePermissionTB> Permissions { get; set; }
    } 
}
