/*
 * The result of a daily sales report: decimal totals for sales adjustments, tax, cash movements
 * and payments by tender, plus a per-category breakdown. Two payment totals are derived here and
 * everything else is stored as given. Values such as NetSales, GrandTotal and Remaining are
 * therefore whatever the producer assigned, with no cross-checking.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class RptDailySalesResponse
    {
        public decimal GrossSales { get; set; }
        public decimal VoidSales { get; set; }
        public decimal Refunds { get; set; }
        public decimal Discounts { get; set; }
        public decimal Coupons { get; set; }
        public decimal Promotions { get; set; }
        public decimal NetSales { get; set; }
        public decimal TaxCollected { get; set; }
        public decimal GrandTotal { get; set; }
        public decimal PaidOuts { get; set; }
        public decimal CashIn { get; set; }
        public decimal CashOut { get; set; }
        public decimal CashPickups { get; set; }
        public decimal Remaining { get; set; }
        public decimal CashPayments { get; set; }
        public decimal CheckPayments { get; set; }
        /// <summary>
        /// Always CashPayments plus CheckPayments: 120.50 and 30.00 give 150.50. The empty setter
        /// throws away any assigned value.
        /// </summary>
        public decimal TotalCashCheckPayments { get => CashPayments + CheckPayments; set {} }
        public decimal CreditPayments { get; set; }
        public decimal DebitPayments { get; set; }
        /// <summary>
        /// The same rule for cards: CreditPayments 80 and DebitPayments 20 read back as 100,
        /// whatever was assigned.
        /// </summary>
        public decimal TotalCreditDebitPayments { get => CreditPayments + DebitPayments; set { } }
        public decimal EBTPayments { get; set; }
        public decimal WICPayments { get; set; }
        public decimal OnAccountPayments { get; set; }
        public decimal GiftCardPayments { get; set; }
        /// <summary>
        /// CategorySales has no initializer, so it is null until the producer assigns a list.
        /// </summary>
        public List<CategorySales> CategorySales { get; set; }
        public decimal TaxSales { get; set; }
        public decimal NonTaxSales { get; set; }
        public decimal TaxExemptSales { get; set; }
        public decimal Surcharges { get; set; }
    }
    public class CategorySales
    {
        public Guid Id { get; set; }
        public string CategoryName { get; set; }
        public decimal SalesAmount { get; set; }
    }
}
