namespace DBModel
{
    public class UserAuthenticationTB : SystemId
    {
        public UserAuthenticationTB()
        {
        }
        public String UserId { get; set; }
        /// <summary>
        /// Session token of the logged user
        /// </summary>
        public String Token { get; set; }
        public virtual RoleDTO? SelectedRole { get; set; }
    }
}
