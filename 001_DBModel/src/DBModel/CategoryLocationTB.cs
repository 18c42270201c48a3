namespace DBModel
{
    /// <summary>
    /// Adds no members of its own; everything comes from SystemId.
    /// </summary>
    public class CategoryLocationTB : SystemId
    {
        public CategoryLocationTB()
        {
        }
    }
}
