namespace DBModel
{
    public class CategoryAttributeTB : SystemId
    {
        public CategoryAttributeTB()
        {
        }
        public Guid CategoryId { get; set; }
        public Guid ItemAttributeId { get; set; }
        public virtual ItemAttributeTB ItemAttribute { get; set; }
        public int ShowOrder { get; set; }
    }
}
