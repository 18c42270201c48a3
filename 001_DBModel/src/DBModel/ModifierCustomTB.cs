/*
 * Stored modifier entry of a group, with its price, maximum quantity, chosen quantity and
 * subtotal.
 */
using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class ModifierCustomTB : SystemId
    {
        public ModifierCustomTB()
        {
        }
        public virtual ModifierTB Modifier { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// ModulePrices is not stored as a column and stays null until code sets it.
        /// </summary>
        [NotMapped]
        public List<ModulePriceInfo> ModulePrices { get; set; }
        /// <summary>
        /// Max quantity of the modifier to select, 0 no limit
        /// </summary>
        public int MaxQty { get; set; }
        public int Qty { get; set; }
        public decimal SubtotalAmt { get; set; }
    }
}
