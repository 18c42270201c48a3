/*
 * Order flow steps: start processing a new order by id, and move an order forward or back, each
 * returning the updated OrderDTO.
 */
using DBModel.Enums;
using DBModel;
using MudBlazor;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System;

namespace Pos.Services
{
    public interface IOrderProcessService
    {
        public Task NewOrderProcess(Guid orderId);
        public Task<OrderDTO> ContinueOrderFlow(Guid orderId);
        public Task<OrderDTO> ContinueOrderFlow(OrderDTO order);
        public Task<OrderDTO> BackOrderFlow(OrderDTO order);

    }
}
