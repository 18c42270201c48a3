namespace DBModel
{
    /// <summary>
    /// Light form: only the id from SystemId and the name.
    /// </summary>
    public class MenuLightDTO : SystemId
    {
        public MenuLightDTO()
        {
        }
        public String Name { get; set; }
    }
}
