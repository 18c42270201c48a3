namespace DBModel
{
    public class CategoryLocationTB : SystemId
    {
        public CategoryLocationTB()
        {
        }
        public Guid CategoryId { get; set; }
        public Guid LocationId { get; set; }
    }
}
