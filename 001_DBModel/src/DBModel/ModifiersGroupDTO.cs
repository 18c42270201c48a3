namespace DBModel
{
    public class ModifiersGroupDTO : SystemId
    {
        public ModifiersGroupDTO()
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
        /// <summary>
        /// No initializer: CustomModifiers is null until loaded or assigned, so check before
        /// iterating.
        /// </summary>
        public virtual List<ModifierCustomDTO> CustomModifiers { get; set; }
        /// <summary>
        /// Modifier chosen when the group allows only one
        /// </summary>
        public ModifierCustomDTO? SelectedModifier { get; set; }
    }
}
