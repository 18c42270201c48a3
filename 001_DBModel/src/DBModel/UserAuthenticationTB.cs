namespace DBModel
{
    public class UserAuthenticationTB : SystemId
    {
        public UserAuthenticationTB()
        {
        }
        public String UserId { get; set; }
        public virtual RoleDTO? SelectedRole { get; set; }
    }
}
