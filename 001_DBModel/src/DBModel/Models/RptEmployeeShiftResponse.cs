/*
 * Request and result shapes for an employee shift report. The request names a user, a printer and
 * a ShiftEmployeeType. The response pairs the opening and closing shift records with total hours,
 * expected cash, the int TransactionsAmount and payment totals by tender. It also lists cancelled
 * orders and deleted products, and carries a DifAmount.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class RptEmployeeShiftRequest
    {
        public string UserId { get; set; }
        public PrinterTB Printer { get; set; }
        public ShiftEmployeeType shiftEmployeeType { get; set; }
    }
    public class RptEmployeeShiftResponse
    {
        public ShiftEmployeeDTO OpenShift { get; set; }
        public ShiftEmployeeDTO CloseShift { get; set; }
        public TimeSpan TotalHours { get; set; }
        public decimal ExpectedCash { get; set; }
        public int TransactionsAmount { get; set; }
        public decimal VoidSales { get; set; }
        public decimal Refunds { get; set; }
        public decimal CashIn { get; set; }
        public decimal CashOut { get; set; }
        public decimal CashPickups { get; set; }
        public decimal CashPayments { get; set; }
        public decimal CreditPayments { get; set; }
        public decimal DebitPayments { get; set; }
        /// <summary>
        /// Recomputed on every read from CreditPayments and DebitPayments: 45.00 and 15.00 give
        /// 60.00. Assignments are discarded.
        /// </summary>
        public decimal TotalCreditDebitPayments { get => CreditPayments + DebitPayments; set { } }
        public decimal EBTPayments { get; set; }
        public decimal WICPayments { get; set; }
        /// <summary>
        /// CancelOrders and DeletedProducts have no initializers, so both stay null until set.
        /// </summary>
        public List<RptOrders> CancelOrders { get; set; }
        public List<RptOrderItems> DeletedProducts { get; set; }
        public decimal DifAmount { get; set; }
    }
    public class RptOrders
    {
        public Guid Id { get; set; }
        public string OrderNumber { get; set; }
        public string CancelReason { get; set; }
    }
    public class RptOrderItems
    {
        public string Upc { get; set; }
        public string Name { get; set; }
        public decimal Qty { get; set; }
    }
}
