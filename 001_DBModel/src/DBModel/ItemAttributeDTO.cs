namespace DBModel
{
    public class ItemAttributeDTO : SystemId
    {
        public ItemAttributeDTO()
        {
        }
        public String Label { get; set; }
        /// <summary>
        /// Options has no initializer, so it stays null until assigned.
        /// </summary>
        public virtual List<ItemAttributeOptionDTO> Options { get; set; }
    }
}
