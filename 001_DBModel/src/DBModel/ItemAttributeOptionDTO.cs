/*
 * One selectable value of an item attribute, tied to it by ItemAttributeId.
 */
namespace DBModel
{
    public class ItemAttributeOptionDTO : SystemId
    {
        public ItemAttributeOptionDTO()
        {
        }
        public Guid ItemAttributeId { get; set; }
        public String AtributeValue { get; set; }
    }
}
