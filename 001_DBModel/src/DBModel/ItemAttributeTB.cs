namespace DBModel
{
    public class ItemAttributeTB : SystemId
    {
        public ItemAttributeTB()
        {
        }
        public String Label { get; set; }
        /// <summary>
        /// Options has no initializer, so it stays null until loaded.
        /// </summary>
        public virtual List<ItemAttributeOptionTB> Options { get; set; }
    }
}
