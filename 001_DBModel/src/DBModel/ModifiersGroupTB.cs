namespace DBModel
{
    public class ModifiersGroupTB : SystemId
    {
        public ModifiersGroupTB()
        {
        }
        public String Name { get; set; }
        public String Title { get; set; }
        public bool Required { get; set; }
        public bool MultiSelect { get; set; }
        /// <summary>
        /// Ask the quantity of each selected modifier
        /// </summary>
        public bool PromptQty { get; set; }
        /// <summary>
        /// Max amount of modifiers to select, 0 no limit
        /// </summary>
        public int MaxToSelect { get; set; }
        public virtual List<ModifierCustomTB> CustomModifiers { get; set; }
    }
}
