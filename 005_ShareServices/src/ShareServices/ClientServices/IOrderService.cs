/*
 * Declares the asynchronous contract that client code uses for orders. It covers paged searches
 * that take and return a GenericModel wrapper, lookups by id, order number, station or customer,
 * save and delete, and order workflows that return ApiResponseDTO<OrderDTO> rather than a bare
 * DTO. Every member returns a Task, so callers await each one. The alias Models points at the
 * DBModel.Models namespace, so GenericModel and OrdersTabPanelsModel are named through it.
 */
using Models = DBModel.Models;

using DBModel;
using DBModel.DTO;

namespace ShareServices.ClientServices;

public interface IOrderService
{
    /// <summary>
    /// Each search takes a GenericModel of one DTO type and returns the same wrapper type, so the
    /// request and the result share one shape; OrderDTO and OrderDTOMini are separate variants.
    /// </summary>
    Task<Models.GenericModel<OrderDTO>> SearchAsync(Models.GenericModel<OrderDTO> Order);
    Task<Models.GenericModel<OrderDTOMini>> SearchMiniAsync(Models.GenericModel<OrderDTOMini> model);
    Task<Models.GenericModel<OrderDTOMini>> SearchForDashBoardAsync(Models.GenericModel<OrderDTOMini> model);
    /// <summary>
    /// Both tally methods take the same GenericModel&lt;OrderDTOMini&gt; request as the searches
    /// and return a list of OrdersTabPanelsModel, split by status here and by type on the next
    /// line.
    /// </summary>
    Task<List<Models.OrdersTabPanelsModel>> GetOrdersAmoutByStatusAsync(Models.GenericModel<OrderDTOMini> model);
    Task<List<Models.OrdersTabPanelsModel>> GetOrdersAmoutByTypeAsync(Models.GenericModel<OrderDTOMini> model);
    Task<OrderDTO> GetAsync(Guid id);
    /// <summary>
    /// stationId defaults to null, so callers may leave it out.
    /// </summary>
    Task<OrderDTO> GetLastAsync(Guid? stationId = null);
    Task<List<OrderDTO>> GetAllAsync();
    Task<OrderDTO> SaveAsync(OrderDTO model);
    Task<OrderDTO> DeleteAsync(Guid id);
    /// <summary>
    /// The workflow methods from here wrap their OrderDTO in ApiResponseDTO, unlike the plain get,
    /// save and delete calls above.
    /// </summary>
    Task<ApiResponseDTO<OrderDTO>> ProcessOnlineOrderAsync(OrderDTO model);
    Task<ApiResponseDTO<OrderDTO>> StartCancelProcessOrderAsync(Guid id);
    Task<ApiResponseDTO<OrderDTO>> VoidOrderAsync(Guid id);
    Task<ApiResponseDTO<OrderDTO>> RefundOrderAsync(OrderDTO model);
    Task<ApiResponseDTO<OrderDTO>> StartDeleteItemProcessOrderAsync(Guid id);
    Task<ApiResponseDTO<OrderDTO>> StartDeviceTipsProcessOrderAsync(OrderDTO model);
    Task<ApiResponseDTO<OrderDTO>> CalculateOrderSurchargeAsync(OrderDTO model);
    Task<OrderDTO> GetByNumberAsync(string orderNumber);
    Task<ApiResponseDTO<OrderDTO>> ProcessOrderFromPosSystem(OrderDTO model);
    Task<OrderDTOMini> GetCustomerLastAsync(Guid customerId);
    /// <summary>
    /// These three calls return a bool, and the kitchen release takes a list of item ids instead of
    /// one order id.
    /// </summary>
    Task<bool> TryClaimOrderPrintAsync(Guid id);
    Task<bool> ReleaseOrderPrintAsync(Guid id);
    Task<bool> ReleaseKitchenPrintAsync(List<Guid> itemIds);
}
