/*
 * Applies product promotions to an order in place, splitting order lines so reward quantities
 * carry promotion flags and the rest stay at normal price. It first totals quantities and records
 * a unit price per product, then lets each promotion, in list order, claim reward quantity from
 * the cheapest qualifying products and spend buy quantity from the most expensive, all from one
 * shared remaining-quantity map. Reward tiers per product are then ranked free-first and capped at
 * that product's total quantity. Finally each line is cut into portions: the first portion reuses
 * the line itself and further portions are cloned and appended to the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using DBModel;

namespace ShareLibrary;

public static class PromotionEngine
{
    /// <summary>
    /// Used for both the serialize and deserialize steps of CloneOrderItem.
    /// </summary>
    private static readonly JsonSerializerOptions CloneOptions = new()
    {
        PropertyNameCaseInsensitive = true
    };

    /// <summary>
    /// One pending reward slice for a product; Qty is decremented during line assignment until the
    /// slice is used up.
    /// </summary>
    private sealed class PromoTier
    {
        public Guid PromotionId { get; set; }
        public bool IsFree { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal Qty { get; set; }
    }

    public static void ApplyPromotions(OrderDTO order, List<ProductPromotionDTO> activePromotions)
    {
        if (order?.Items == null || order.Items.Count == 0) return;
        if (activePromotions == null) return;

        // Non-deleted quantity per product; promotions draw from it, so an earlier promotion in
        // activePromotions can starve a later one.
        var qtyRemaining = new Dictionary<Guid, decimal>();
        foreach (var item in order.Items)
        {
            if (item.Deleted) continue;
            if (!item.ProductId.HasValue) continue;
            qtyRemaining.TryGetValue(item.ProductId.Value, out var cur);
            qtyRemaining[item.ProductId.Value] = cur + item.Qty;
        }
        // Copied before any consumption so tiers can later be capped at the product's full
        // quantity.
        var qtyTotal = new Dictionary<Guid, decimal>(qtyRemaining);

        // Only the first non-deleted line's UnitPrice per product is kept; it orders reward and
        // buy consumption.
        var priceByProduct = new Dictionary<Guid, decimal>();
        foreach (var item in order.Items)
        {
            if (item.Deleted) continue;
            if (!item.ProductId.HasValue) continue;
            if (priceByProduct.ContainsKey(item.ProductId.Value)) continue;
            priceByProduct[item.ProductId.Value] = item.UnitPrice;
        }

        var tiersByDestination = new Dictionary<Guid, List<PromoTier>>();

        foreach (var promo in activePromotions)
        {
            if (!promo.IsValid(order.SubtotalAmt)) continue;
            var promoItems = promo.Items ?? new List<ProductPromotionItemDTO>();
            if (promoItems.Count == 0) continue;

            var buyItemProductIds = new HashSet<Guid>();
            foreach (var pi in promoItems)
            {
                if (pi.ProductId != Guid.Empty)
                    buyItemProductIds.Add(pi.ProductId);
            }

            if (buyItemProductIds.Count == 0) continue;

            decimal totalBuyQty = 0;
            foreach (var pid in buyItemProductIds)
            {
                if (qtyRemaining.TryGetValue(pid, out var q)) totalBuyQty += q;
            }

            var unitQty = promo.BuyQty + promo.RewardQty;
            if (unitQty <= 0 || promo.RewardQty <= 0) continue;

            // Example: BuyQty 2, RewardQty 1, totalBuyQty 7 gives unitQty 3 and units = floor(7/3)
            // = 2, so rewardBudget 2 and buyBudget 4; without AllowReinsertion units drops to 1.
            var units = Math.Floor(totalBuyQty / unitQty);
            if (units < 1) continue;

            if (!promo.AllowReinsertion && units > 1)
                units = 1;

            var rewardBudget = promo.RewardQty * units;

            // Rewards go to the cheapest qualifying products first; a product with no recorded
            // price sorts as 0.
            foreach (var destId in buyItemProductIds.OrderBy(p => priceByProduct.TryGetValue(p, out var pr) ? pr : 0m))
            {
                if (rewardBudget <= 0) break;

                var available = qtyRemaining.TryGetValue(destId, out var aQty) ? aQty : 0m;
                if (available <= 0) continue;

                var take = Math.Min(available, rewardBudget);
                if (!tiersByDestination.TryGetValue(destId, out var list))
                {
                    list = new List<PromoTier>();
                    tiersByDestination[destId] = list;
                }

                list.Add(new PromoTier
                {
                    PromotionId = promo.Id,
                    IsFree = promo.RewardIsFree,
                    DiscountPercent = promo.RewardIsFree ? 0m : promo.RewardDiscountPercent,
                    Qty = take
                });

                rewardBudget -= take;
                // Reward quantity leaves the pool at once, before buy units are spent.
                qtyRemaining[destId] = available - take;
            }

            // The bought units are spent too, so that a later promotion does not count them again.
            var buyBudget = promo.BuyQty * units;
            // Buy units are spent most expensive first. Continuing the example with one product, 7
            // less 2 rewards leaves 5, and spending 4 leaves 1 for later promotions.
            foreach (var pid in buyItemProductIds.OrderByDescending(p => priceByProduct.TryGetValue(p, out var pr) ? pr : 0m))
            {
                if (buyBudget <= 0) break;
                if (!qtyRemaining.TryGetValue(pid, out var left) || left <= 0) continue;
                var spent = Math.Min(left, buyBudget);
                qtyRemaining[pid] = left - spent;
                buyBudget -= spent;
            }
        }

        var resolvedTiers = new Dictionary<Guid, List<PromoTier>>();
        foreach (var kv in tiersByDestination)
        {
            // Tiers from several promotions can together exceed the product's quantity, so they
            // are trimmed to totalQty.
            qtyTotal.TryGetValue(kv.Key, out var totalQty);
            // Free tiers rank first, then higher discount percentages, so the best rewards survive
            // the cap.
            var sorted = kv.Value
                .OrderByDescending(t => t.IsFree)
                .ThenByDescending(t => t.DiscountPercent)
                .ToList();

            var capped = new List<PromoTier>();
            foreach (var tier in sorted)
            {
                if (totalQty <= 0) break;
                var apply = Math.Min(tier.Qty, totalQty);
                capped.Add(new PromoTier
                {
                    PromotionId = tier.PromotionId,
                    IsFree = tier.IsFree,
                    DiscountPercent = tier.DiscountPercent,
                    Qty = apply
                });
                totalQty -= apply;
            }
            resolvedTiers[kv.Key] = capped;
        }

        var newLines = new List<OrderItemDTO>();

        // Iterates a snapshot; clones gather in newLines and are added after the loop so they are
        // never revisited.
        foreach (var item in order.Items.ToList())
        {
            if (item.Deleted) continue;

            // Lines without a product or without tiers have any leftover promotion flags cleared.
            if (!item.ProductId.HasValue ||
                !resolvedTiers.TryGetValue(item.ProductId.Value, out var tierList) ||
                tierList.Count == 0)
            {
                ClearPromoFlags(item);
                continue;
            }

            var remainingLine = item.Qty;
            var firstAssigned = false;

            // All lines of one product share the same tierList, so earlier lines take tiers first
            // and later lines get what remains.
            while (remainingLine > 0 && tierList.Count > 0)
            {
                var tier = tierList[0];
                var take = Math.Min(remainingLine, tier.Qty);

                AssignPortion(ref firstAssigned, item, newLines, take, tier);

                remainingLine -= take;
                tier.Qty -= take;

                if (tier.Qty <= 0)
                    tierList.RemoveAt(0);
            }

            // Whatever no tier covers becomes an unflagged portion at normal price.
            if (remainingLine > 0)
                AssignPortion(ref firstAssigned, item, newLines, remainingLine, null);
        }

        if (newLines.Count > 0)
            order.Items.AddRange(newLines);
    }

    /// <summary>
    /// firstAssigned is shared by reference across one line's portions: the first call rewrites the
    /// original item and each later call adds a clone.
    /// </summary>
    private static void AssignPortion(
        ref bool firstAssigned,
        OrderItemDTO item,
        List<OrderItemDTO> newLines,
        decimal take,
        PromoTier tier)
    {
        OrderItemDTO target;
        if (!firstAssigned)
        {
            target = item;
            firstAssigned = true;
        }
        else
        {
            target = CloneOrderItem(item);
            newLines.Add(target);
        }

        target.Qty = take;

        if (tier == null)
        {
            ClearPromoFlags(target);
            return;
        }

        ApplyPromoFlags(target, tier);
    }

    private static void ApplyPromoFlags(OrderItemDTO item, PromoTier tier)
    {
        item.IsPromotion = true;
        item.ProductPromotionId = tier.PromotionId;
        item.IsFree = tier.IsFree;
        item.DiscountPercent = tier.IsFree ? 0m : tier.DiscountPercent;
    }

    private static void ClearPromoFlags(OrderItemDTO item)
    {
        // An item not flagged as a promotion is left exactly as it is.
        if (!item.IsPromotion) return;
        item.IsPromotion = false;
        item.ProductPromotionId = null;
        item.IsFree = false;
        item.DiscountPercent = 0;
    }

    /// <summary>
    /// Deep copy by JSON round trip; new Id and currentId keep the split line distinct from its
    /// source.
    /// </summary>
    private static OrderItemDTO CloneOrderItem(OrderItemDTO item)
    {
        var json = JsonSerializer.Serialize(item, CloneOptions);
        var clone = JsonSerializer.Deserialize<OrderItemDTO>(json, CloneOptions)!;
        clone.Id = Guid.NewGuid();
        clone.currentId = Guid.NewGuid();
        return clone;
    }
}
