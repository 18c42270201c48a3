/*
 * Numbered table of a location section, with its status, type, seat count and the order it
 * currently holds.
 */
using DBModel.Enums;

namespace DBModel
{
    public class SectionTableDTO : SystemId
    {
        public SectionTableDTO()
        {
            // A new table starts with one chair unless a caller sets another count.
            this.ChairsAmount = 1;
        }
        public String Name { get; set; }
        public String Description { get; set; }
        public Guid? LocationSectionId { get; set; }
        /// <summary>
        /// Table number
        /// </summary>
        public int TableNumber { get; set; }
        public TableStatus TableStatus { get; set; }
        public TableType TableType { get; set; }
        public Guid? OrderId { get; set; }
        public int ChairsAmount { get; set; }
    }
}
