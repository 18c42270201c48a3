/*
 * Cash count of one employee's shift at a location and station, plus the drawer amount and the
 * debit, credit, EBT and transaction totals.
 */
using DBModel.Enums;
using DBModel.Models;

namespace DBModel
{
    public class ShiftEmployeeDTO : SystemId
    {
        public ShiftEmployeeDTO()
        {
        }
        public ShiftEmployeeType ShiftType { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? StationId { get; set; }
        public String EmployeeId { get; set; }
        public virtual PersonBase Employee { get; set; }
        /// <summary>
        /// Each denomination field holds a whole count of pieces, such as 4 Quarters. DrawerAmt is
        /// a separate decimal and is not computed from these counts here.
        /// </summary>
        public int Pennies { get; set; }
        public int Nickels { get; set; }
        public int Dimes { get; set; }
        public int Quarters { get; set; }
        public int HalfDollars { get; set; }
        public int Dollars { get; set; }
        public int Fives { get; set; }
        public int Tens { get; set; }
        public int Twenties { get; set; }
        public int Fifties { get; set; }
        public int Hundreds { get; set; }
        public decimal DrawerAmt { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public decimal EBT { get; set; }
        public decimal TransactionsAmt { get; set; }
    }
}
