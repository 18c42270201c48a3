using DBModel;
using DBModel.Enums;
using DBModel.Models;
using ShareLibrary;
using ShareServices.ClientServices;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Pos.Services
{
    /// <summary>
    /// Keeps a single shopping cart in the local store and mirrors it in myShoppingCart. Every
    /// mutating method recomputes fees, promotions and totals, and raises UpdatedNotificationEvent.
    /// </summary>
    public class ShoppingCartLocalService : IShoppingCartLocalService
    {
        private readonly IDalService dalService;
        private readonly JsonSerializerOptions _options;
        private readonly IPaymentGatewayService paymentGatewayService;
        private readonly IOrderService orderService;
        private readonly ISectionTableService sectionTableService;
        private readonly IBusinessService businessService;

        private readonly IProductPromotionService productPromotionService;
        private readonly IStationSettingsService stationSettingsService;

        public event Action<ShoppingCartTB>? UpdatedNotificationEvent;
        private PaymentGatewaySettingsDTO? paymentGatewaySettings { get; set; }
        private StationSettingsTB? stationSettings { get; set; }
        private BusinessDTO? business { get; set; }
        public ShoppingCartTB? myShoppingCart { get; set; }

        public ShoppingCartLocalService(IDalService dalService,
            IPaymentGatewayService paymentGatewayService,
            IOrderService orderService,
            ISectionTableService sectionTableService,
            IBusinessService businessService,
            IProductPromotionService productPromotionService,
            IStationSettingsService stationSettingsService)
        {
            this.dalService = dalService;
            this.paymentGatewayService = paymentGatewayService;
            this.orderService = orderService;
            this.sectionTableService = sectionTableService;
            this.businessService = businessService;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
            this.productPromotionService = productPromotionService;
            this.stationSettingsService = stationSettingsService;
        }

        public async Task<ShoppingCartTB?> NewShoppingCartAsync(OrderType orderType)
        {
            var current = dalService.First<ShoppingCartTB>();

            // An order that was never saved (empty Id) but holds a table is marked Dispose.
            // UpdateOrderTableAsync then frees the table, unless the table records a different
            // order.
            if (current?.Order?.Id == Guid.Empty && current?.Order?.SectionTableId != null)
            {
                current.Order.Status = OrderStatus.Dispose;
                await UpdateOrderTableAsync(current.Order); // Applied the changes to the order table
            }

            // Deleting first makes GetShoppingCartAsync build a fresh cart instead of returning
            // the old one.
            await DeleteShoppingCartAsync(); // Deleted the ongoing Shopping Cart
            return await GetShoppingCartAsync(orderType); // Clean Shopping Cart and Saved on the db

        }

        /// <summary>
        /// orderType is used only when no cart is stored yet. The tax falls back to 0 without a
        /// business record.
        /// </summary>
        public async Task<ShoppingCartTB?> GetShoppingCartAsync(OrderType orderType = OrderType.DineIn)
        {
            myShoppingCart = dalService.First<ShoppingCartTB>();
            if (myShoppingCart == null)
            {
                var _business = await businessService.GetFirstAsync();
                myShoppingCart = new ShoppingCartTB()
                {
                    SessionId = Guid.NewGuid(),
                    Order = new() { Status = OrderStatus.Draft, OrderType = orderType, TaxestToApplied = _business?.TaxPercent ?? 0 }
                };
                myShoppingCart = await SaveShoppingCartAsync(myShoppingCart);
            }
            return myShoppingCart!;
        }

        public async Task<ShoppingCartTB?> SaveShoppingCartAsync(ShoppingCartTB data)
        {
            myShoppingCart = dalService.Save<ShoppingCartTB>(data);
            return myShoppingCart;
        }
        public async Task<ShoppingCartTB?> DeleteShoppingCartAsync()
        {
            myShoppingCart = dalService.First<ShoppingCartTB>();
            if (myShoppingCart != null)
            {
                myShoppingCart = dalService.Delete<ShoppingCartTB>(myShoppingCart.Id);
            }
            return myShoppingCart;
        }

        public async Task<ShoppingCartTB?> CancelShoppingCartAsync(bool cancelOrder = false)
        {
            // Captured before the delete, because DeleteShoppingCartAsync overwrites
            // myShoppingCart with its result, which may be null.
            var canceledOrder = (myShoppingCart ?? dalService.First<ShoppingCartTB>())?.Order;

            var deletedCart = await DeleteShoppingCartAsync();
            if (deletedCart is null)
            {
                Pos.Helper.PosLog.Warn("CancelShoppingCart: the local cart could not be deleted; releasing the table anyway.");
            }
            else
            {
                canceledOrder = deletedCart.Order ?? canceledOrder;
            }

            if (cancelOrder && canceledOrder is not null)
            {
                canceledOrder.Status = OrderStatus.Cancel;
                // An order that was never saved only changes in memory. A null save result keeps
                // the local copy.
                if (canceledOrder.Id != Guid.Empty)
                {
                    canceledOrder = await orderService.SaveAsync(canceledOrder) ?? canceledOrder;
                }
            }

            // Runs even when cancelOrder is false. A saved order still below Paid then keeps its
            // table Busy. A null order leaves every table untouched.
            await UpdateOrderTableAsync(canceledOrder);

            // The replacement cart keeps the old order type, or DineIn when there was no order.
            myShoppingCart = await GetShoppingCartAsync(canceledOrder?.OrderType ?? OrderType.DineIn);
            return await UpdateShoppingCartAsync(myShoppingCart);
        }

        public async Task<ShoppingCartTB?> UpdateShoppingCartAsync(ShoppingCartTB _data)
        {
            myShoppingCart = _data;

            try
            {
                // Settings are fetched once and cached for the service's lifetime. A null result
                // is fetched again on the next update.
                paymentGatewaySettings ??= await paymentGatewayService.GetFirstAsync();
                stationSettings ??= await stationSettingsService.GetFirstAsync();
                business ??= await businessService.GetFirstAsync();

                myShoppingCart.Order!.SurchargePercent = paymentGatewaySettings?.SurchargePercent ?? 0;
                if (business is not null)
                {
                    myShoppingCart.Order!.NetworkFeePercent = business.NetworkFeePercent;
                }
                // An existing ModuleType wins over the station's. Elite is used only when neither
                // is set.
                myShoppingCart.Order!.ModuleType = myShoppingCart.Order?.ModuleType ?? stationSettings?.ModuleType ?? LicenseModuleType.Elite;

                myShoppingCart.Order = ShareLibrary.Helper.UpdateOrder(myShoppingCart.Order!);

                // Promotions are applied before the order totals are recomputed.
                await ApplyPromotionsAsync(myShoppingCart.Order);

                // Second pass so the totals include whatever the promotion engine changed.
                myShoppingCart.Order = ShareLibrary.Helper.UpdateOrder(myShoppingCart.Order!);
                myShoppingCart = await SaveShoppingCartAsync(myShoppingCart);
            }
            catch (Exception ex)
            {
                // On failure the cart is not saved, but the finally block still raises the event
                // with the in-memory cart.
                Pos.Helper.PosLog.Warn("UpdateShoppingCartAsync", ex);
            }
            finally
            {
                if (UpdatedNotificationEvent is not null)
                    UpdatedNotificationEvent?.Invoke(myShoppingCart);
            }
            return myShoppingCart;
        }

        // Cached active promotions, refreshed at most every two minutes.
        private List<ProductPromotionDTO>? _activePromotions;
        private DateTime _promotionsFetchedAt = DateTime.MinValue;
        private static readonly TimeSpan PromotionsTtl = TimeSpan.FromMinutes(2);

        private async Task ApplyPromotionsAsync(OrderDTO order)
        {
            await EnsureActivePromotionsAsync();
            // _activePromotions is still null when no fetch has ever succeeded.
            PromotionEngine.ApplyPromotions(order, _activePromotions);
        }

        // Loads the active promotion rules once (cached). A failure here keeps the previous rules
        // instead of aborting the whole call.
        private async Task EnsureActivePromotionsAsync()
        {
            // Cache hit — avoids the server round-trip on every cart update.
            if (_activePromotions is not null && (DateTime.Now - _promotionsFetchedAt) < PromotionsTtl)
                return;

            try
            {
                // One page of at most 1000 promotions. Any beyond that are never loaded.
                var model = new GenericModel<ProductPromotionDTO>
                {
                    PagIdx = 0,
                    PagAmt = 1000,
                    OrderAmt = 0,
                    CustomerId = null,
                    LocalDate = DateTime.Now
                };
                var result = await productPromotionService.GetActivePromotionsAsync(model);
                // A null result caches an empty list, so the server is not asked again until the
                // TTL expires.
                _activePromotions = result?.Ldata ?? [];
                _promotionsFetchedAt = DateTime.Now;
            }
            catch
            {
                // Keep whatever we had last, or no discount.
            }
        }

        /// <summary>
        /// Replaces the item with the same currentId at its old position, or appends it. Every
        /// duplicate of that id is removed first, so exactly one copy remains. A non-empty product
        /// label overrides the order's label.
        /// </summary>
        public async Task<ShoppingCartTB?> AddOrderProduct(ShoppingCartTB _data, OrderItemDTO item)
        {
            myShoppingCart = _data;
            try
            {
                if (item != null)
                {

                    myShoppingCart.Order.LabelName = string.IsNullOrEmpty(item.Product?.LabelName) ? myShoppingCart.Order.LabelName : item.Product.LabelName;
                    myShoppingCart.Order.Items ??= [];

                    var itemIndex = myShoppingCart.Order.Items.FindIndex(x => x.currentId == item.currentId);

                    myShoppingCart.Order.Items.RemoveAll(x => x.currentId == item.currentId);

                    if (itemIndex >= 0)
                        myShoppingCart.Order.Items.Insert(itemIndex, item);
                    else
                        myShoppingCart.Order.Items.Add(item);

                    myShoppingCart = await UpdateShoppingCartAsync(myShoppingCart);
                }
            }
            catch
            {
            }
            return myShoppingCart;
        }

        public async Task<ShoppingCartTB?> DeleteOrderProduct(ShoppingCartTB _data, OrderItemDTO item)
        {
            myShoppingCart = _data;
            try
            {
                if (item != null)
                {
                    myShoppingCart.Order.Items ??= [];
                    // When no item matches, the list is unchanged, but UpdateShoppingCartAsync
                    // still recomputes and saves.
                    if (myShoppingCart.Order.Items.Remove(item))
                        myShoppingCart.Order = ShareLibrary.Helper.UpdateOrder(myShoppingCart.Order);

                    myShoppingCart = await UpdateShoppingCartAsync(myShoppingCart);
                }

            }
            catch
            {
            }
            return myShoppingCart;
        }

        public async Task<ShoppingCartTB?> SelectLocation(ShoppingCartTB _data, LocationDTO location)
        {
            myShoppingCart = _data;
            if (location != null)
            {
                if (myShoppingCart.Order.LocationId is not null && myShoppingCart.Order.LocationId != myShoppingCart.Id && myShoppingCart.Order.Items.Count > 0)
                {
                    return myShoppingCart;
                }
                myShoppingCart.Order.LocationId = location.Id;
                // The location's tax replaces the business tax set when the cart was created.
                myShoppingCart.Order.TaxestToApplied = location.TaxPercent;
                myShoppingCart = await UpdateShoppingCartAsync(myShoppingCart);
            }
            return myShoppingCart;
        }

        public async Task<ShoppingCartTB?> PutOnHoldOrderAsync(ShoppingCartTB _data)
        {
            myShoppingCart = _data;
            myShoppingCart.Order.Status = OrderStatus.OnHold;
            return await SaveOrderAsync(myShoppingCart);
        }

        public async Task<ShoppingCartTB?> SaveOrderAsync(ShoppingCartTB _data)
        {
            myShoppingCart = _data;
            // The local cart and the table change only after the server save returns an order. On
            // null the method returns null, while myShoppingCart already points at _data.
            var savedOrder = await orderService.SaveAsync(myShoppingCart.Order);
            if (savedOrder is not null)
            {
                myShoppingCart.Order = savedOrder;
                await UpdateOrderTableAsync(myShoppingCart.Order);
                return await UpdateShoppingCartAsync(myShoppingCart);
            }
            return null;
        }

        /// <summary>
        /// Table rules: a saved order below Paid occupies the table. Otherwise the table is freed
        /// only when it has no owner or this order owns it. Out-of-service or unreadable tables are
        /// never changed.
        /// </summary>
        public async Task UpdateOrderTableAsync(OrderDTO data)
        {
            try
            {
                if (data?.SectionTableId != null && data.SectionTableId != Guid.Empty)
                {
                    var table = await sectionTableService.GetAsync(data.SectionTableId.Value);
                    if (table is null)
                    {
                        Pos.Helper.PosLog.Warn($"UpdateOrderTable: table {data.SectionTableId} could not be read; its status was left unchanged.");
                        return;
                    }
                    if (table.TableStatus == TableStatus.OutOfService)
                    {
                        // Out-of-service tables keep their own status.
                        return;
                    }

                    // Relies on the OrderStatus order: every status declared before Paid counts as
                    // still open.
                    if (data.Id != Guid.Empty && data.Status < OrderStatus.Paid)
                    {
                        table.TableStatus = TableStatus.Busy;
                        table.OrderId = data.Id;
                    }
                    else if (table.OrderId is not null && table.OrderId != Guid.Empty && table.OrderId != data.Id)
                    {
                        // Only free the table when this order still owns it.
                        return;
                    }
                    else
                    {
                        table.TableStatus = TableStatus.Available;
                        table.OrderId = null;
                    }
                    var savedTable = await sectionTableService.SaveAsync(table);
                    if (savedTable is null)
                    {
                        // The save returns null on failure instead of throwing.
                        Pos.Helper.PosLog.Warn($"UpdateOrderTable: table {table.Name} could not be saved as {table.TableStatus}.");
                    }
                }
            }
            catch (Exception ex)
            {
                Pos.Helper.PosLog.Warn("UpdateOrderTableAsync", ex);
            }
        }
    }
}
