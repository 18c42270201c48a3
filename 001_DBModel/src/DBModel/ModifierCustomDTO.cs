using DBModel.Models;

namespace DBModel
{
    public class ModifierCustomDTO : SystemId
    {
        public ModifierCustomDTO()
        {
        }
        public virtual ModifierDTO Modifier { get; set; }
        public decimal Price { get; set; }
        public List<ModulePriceInfo>? ModulePrices { get; set; }
        /// <summary>
        /// Max quantity of the modifier to select, 0 no limit
        /// </summary>
        public int MaxQty { get; set; }
        public int Qty { get; set; }
        public decimal SubtotalAmt { get; set; }
    }
}
