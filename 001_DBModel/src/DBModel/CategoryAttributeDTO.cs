namespace DBModel
{
    public class CategoryAttributeDTO : SystemId
    {
        public CategoryAttributeDTO()
        {
        }
        public Guid CategoryId { get; set; }
        public Guid ItemAttributeId { get; set; }
        public virtual ItemAttributeDTO ItemAttribute { get; set; }
        public int ShowOrder { get; set; }
    }
}
