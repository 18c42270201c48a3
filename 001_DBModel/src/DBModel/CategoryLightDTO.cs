namespace DBModel
{
    /// <summary>
    /// Light form: only the id from SystemId and the name.
    /// </summary>
    public class CategoryLightDTO : SystemId
    {
        public CategoryLightDTO()
        {
        }
        public String Name { get; set; }
    }
}
