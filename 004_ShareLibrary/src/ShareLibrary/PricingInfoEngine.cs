/*
 * Computes per-line cart discounts in place. Lines that are neither voided nor promotions are
 * grouped by product, their discounts are reset, and the product's price rules are applied in
 * three passes: dated rules, then weekday time-window rules without a quantity, then
 * quantity-threshold rules through ApplyBulkDiscount. Later passes overwrite earlier ones on the
 * lines they touch. A final pass turns percentages into amounts, rounds them and sets TotalAmt on
 * every non-voided line.
 */
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ShareLibrary
{
    public static class PricingInfoEngine
    {
        public static void ApplyPricingInfo(List<OrderItemDTO> cart)
        {
            try
            {
                // 1) Agrupar por ProductId y recorrer cada grupo
                foreach (var grp in cart
                    .Where(x => x.Status != OrderItemStatus.VOIDED && x.IsPromotion == false)
                    .GroupBy(x => x.ProductId))
                {
                    // Rules come from the first line's product; groups with no product or no rules
                    // keep their current discount values.
                    var product = grp.First().Product;
                    if (!(product?.DateTimePriceInfo?.Count > 0))
                        continue; // no hay reglas de precio, continuar con el siguiente

                    // Reset de todos los items del grupo
                    foreach (var item in grp)
                    {
                        item.DiscountPercent = 0;
                        item.DiscountAmt = 0;
                    }

                    var itemsInGroup = grp.ToList();
                    // The quantities of all lines of the product are summed, so volume thresholds
                    // count units across split lines.
                    decimal totalQty = itemsInGroup.Sum(x => x.Qty);
                    var rules = grp.First().Product.DateTimePriceInfo.FindAll(r => r.DateTimePriceType == DateTimePriceType.DATE && IsDateTimeInRange(DateTime.Now, r.StartDate, r.EndDate));
                    DateTimePriceInfo? rule;
                    if (rules?.Count > 0)
                    {
                        foreach (OrderItemDTO item in grp)
                        {
                            // The rule with the largest DiscountPercent wins. That field holds a
                            // percent for PERCENTAGE rules and a per-unit amount for AMOUNT rules,
                            // e.g. an amount of 2 on a quantity of 3 gives DiscountAmt 6.
                            rule = rules.OrderByDescending(x => x.DiscountPercent).First();
                            item.DiscountPercent = (rule.DiscountType == DiscountType.PERCENTAGE) ? rule.DiscountPercent ?? 0 : 0;
                            item.DiscountAmt = ((rule.DiscountType == DiscountType.AMOUNT) ? rule.DiscountPercent ?? 0 : 0) * (int)item.Qty;
                        }    
                    }

                    // Weekday rules that match the current local day and time and have no quantity
                    // threshold replace any dated-rule result.
                    rules = grp.First().Product.DateTimePriceInfo.FindAll(r => r.DateTimePriceType == DateTimePriceType.EVERYDAY && r.Day == DateTime.Now.DayOfWeek && IsTimeInRange(DateTime.Now.TimeOfDay,r.OpeningTime, r.ClosingTime) && (r.Qty ?? 0) == 0);
                    if (rules?.Count > 0)
                    {
                        foreach (OrderItemDTO item in grp)
                        {
                            rule = rules.OrderByDescending(x => x.DiscountPercent).First();
                            item.DiscountPercent = (rule.DiscountType == DiscountType.PERCENTAGE) ? rule.DiscountPercent ?? 0 : 0;
                            item.DiscountAmt = ((rule.DiscountType == DiscountType.AMOUNT) ? rule.DiscountPercent ?? 0 : 0) * (int)item.Qty;
                        }
                    }

                    // Rules with no quantity also pass this filter; if the largest matching
                    // threshold is 0, nothing further is applied.
                    rules = grp.First().Product.DateTimePriceInfo.FindAll(r => r.DateTimePriceType == DateTimePriceType.EVERYDAY && r.Day == DateTime.Now.DayOfWeek && IsTimeInRange(DateTime.Now.TimeOfDay, r.OpeningTime, r.ClosingTime) && (r.Qty ?? 0) <= totalQty);
                    if (rules?.Count > 0)
                    {
                        rule = rules.OrderByDescending(x => x.Qty).First();
                        // totalQty, rule.Qty and rule.DiscountPercent given
                        int qty = (int)(rule?.Qty ?? 0);
                        decimal percent = (rule?.DiscountPercent ?? 0);
                        if (qty > 0)
                        {
                            // Integer division: 7 units with a threshold of 3 gives 2 bundles and
                            // 6 discounted units, and the 7th unit gets nothing.
                            int numberOfTimes = (int)totalQty / qty;      // Veces que aplica
                            int totalQtyDisc = numberOfTimes * qty;      // Unidades que reciben descuento
                            decimal discount = 0;

                            switch (rule.DiscountType)
                            {
                                case DiscountType.PERCENTAGE:
                                    // The per-unit discount uses the first line's unit subtotal: a
                                    // unit price of 10 at 20 percent gives 2 per unit.
                                    discount = itemsInGroup.First().SubtotalAmtUnit * percent / 100; // Descuento por unidad
                                    break;
                                case DiscountType.AMOUNT:
                                    percent *= numberOfTimes;                                                 // Descuento total en $
                                    // The value is per bundle: 5 per bundle over 2 bundles is 10,
                                    // which spread over 6 units is about 1.67 each.
                                    discount = percent / totalQtyDisc;                             // Descuento en $ por unidad
                                    break;
                            }

                            ApplyBulkDiscount(itemsInGroup, totalQtyDisc, discount, rule.DiscountType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error aplicando los descuentos por volumen.", ex);
            }

            // Promotion lines are not filtered out here, so their totals are recomputed too.
            foreach (OrderItemDTO item in cart.Where(x => x.Status != OrderItemStatus.VOIDED))
            {
                if (item.DiscountPercent > 0)
                {
                    // A nonzero percent replaces any stored amount with SubtotalAmt times the
                    // percent over 100.
                    item.DiscountAmt = (item.SubtotalAmt * item.DiscountPercent / 100);
                }

                // Rounds to cents away from zero, so 1.665 becomes 1.67.
                item.DiscountAmt = Math.Round(item.DiscountAmt, 2, MidpointRounding.AwayFromZero);
                item.TotalAmt = item.SubtotalAmt - item.DiscountAmt;
            }
        }

        /// <summary>
        /// Hands the discounted units to lines in list order: lines of 4 and 3 units with 6
        /// discounted units get 4 and 2, and lines after the units run out keep their earlier
        /// values. Clearing the percent stops the totals pass from overriding the amount.
        /// </summary>
        private static void ApplyBulkDiscount(List<OrderItemDTO> lines, int discountedUnits, decimal discountAmt, DiscountType discountType)
        {
            int remain = discountedUnits;

            foreach (OrderItemDTO item in lines)
            {
                if (remain <= 0) break;

                int allocate = Math.Min((int)item.Qty, remain);

                item.DiscountPercent = 0;
                item.DiscountAmt = discountAmt * allocate;
                remain -= allocate;
            }
        }

        /// <summary>
        /// Bounds are inclusive and a missing bound is open; a start later than the end wraps past
        /// midnight, so 22:00–02:00 matches 23:30 and 01:00.
        /// </summary>
        private static bool IsTimeInRange(TimeSpan current, TimeSpan? start, TimeSpan? end)
        {
            // sin límites ni openingTime → siempre true
            if (start == null && end == null)
                return true;

            // solo openingTime
            if (start != null && end == null)
                return current >= start;

            // solo closingTime
            if (start == null && end != null)
                return current <= end;

            // ambos presentes → comprobar normal o wrap midnight
            if (start <= end)
                return current >= start && current <= end;
            else
                // cruza medianoche (e.g. 17:00–01:00)
                return current >= start || current <= end;
        }

        /// <summary>
        /// Compares the full date and time with inclusive bounds; when the start is after the end,
        /// it matches anything on or after the start or on or before the end.
        /// </summary>
        private static bool IsDateTimeInRange(DateTime current, DateTime? start, DateTime? end)
        {
            // sin límites → siempre true
            if (start == null && end == null)
                return true;

            // solo fecha inicial
            if (start != null && end == null)
                return current >= start;

            // solo fecha final
            if (start == null && end != null)
                return current <= end;

            // ambos presentes → comprobar rango normal o invertido
            if (start <= end)
                return current >= start && current <= end;
            else
                // rango invertido
                return current >= start || current <= end;
        }



    }
}
