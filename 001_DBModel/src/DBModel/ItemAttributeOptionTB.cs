namespace DBModel
{
    public class ItemAttributeOptionTB : SystemId
    {
        public ItemAttributeOptionTB()
        {
        }
        /// <summary>
        /// ItemAttributeId ties this option to the ItemAttributeTB that owns it.
        /// </summary>
        public Guid ItemAttributeId { get; set; }
        public String AtributeValue { get; set; }
    }
}
