/*
 * Identity user record that holds login names, email, role, system and disabled flags, and person,
 * contact and address parts.
 */
namespace DBModel.Models
{
    /// <summary>
    /// Application (identity) user, mirrored by <see cref="DBModel.DTO.UserDTO"/>
    /// </summary>
    public class ApplicationUser
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string UserID { get; set; }
        public string Email { get; set; }
        public enumUserRoleType UserRoleType { get; set; }
        public bool FromSystem { get; set; }
        public bool Disabled { get; set; }
        public PersonBase Person { get; set; } = new();
        public ContactBase Contact { get; set; } = new();
        public AddressBase Address { get; set; } = new();
        /// <summary>
        /// CreatedDate defaults to the local time, not UTC, at the moment the object is built.
        /// </summary>
        public DateTime CreatedDate { get; set; } = DateTime.Now;
    }
}
