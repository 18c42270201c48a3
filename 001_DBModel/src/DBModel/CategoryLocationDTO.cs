namespace DBModel
{
    public class CategoryLocationDTO : SystemId
    {
        public CategoryLocationDTO()
        {
        }
        public Guid CategoryId { get; set; }
        public Guid LocationId { get; set; }
    }
}
