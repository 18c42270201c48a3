using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Pos.Services;
using ShareServices.ClientServices;
using System;
using System.Threading.Tasks;
using Plugin.Maui.Audio;
using Microsoft.Maui.Storage;
using System.IO;
using DBModel.DTO;

namespace Pos.Services
{
    public class OrderProcessService : IOrderProcessService
    {
        private readonly IPrintDocumentsService printDocumentsService;
        private readonly IOrderService orderService;
        private readonly ISignalRNotificationsService signalRNotificationsService;
        private readonly IEventNotificationSettingsService eventNotificationSettingsService;
        private readonly IUserAuthenticationService userAuthenticationService;
        private readonly IUserService userService;
        private readonly IStationSettingsService stationSettingsService;

        // Audio player global del proceso de órdenes, se inicializa una sola vez
        private IAudioPlayer _audioPlayer;
        private bool _initialized = false;

        public OrderProcessService(IPrintDocumentsService printDocumentsService, IOrderService orderService, ISignalRNotificationsService signalRNotificationsService, IEventNotificationSettingsService eventNotificationSettingsService, IUserAuthenticationService userAuthenticationService, IUserService userService,  IStationSettingsService stationSettingsService)
        {
            this.printDocumentsService = printDocumentsService;
            this.orderService = orderService;
            this.signalRNotificationsService = signalRNotificationsService;
            this.eventNotificationSettingsService = eventNotificationSettingsService;
            this.userAuthenticationService = userAuthenticationService;
            this.userService = userService;
            this.stationSettingsService = stationSettingsService;
            // Iniciar carga de recursos opcionales de forma asíncrona (sin bloquear)
            _ = InitializeAsync();
        }

        /// <summary>
        /// Inicializa recursos opcionales del proceso de órdenes (audio, etc.)
        /// </summary>
        private async Task InitializeAsync()
        {
            if (_initialized) return;
            try
            {
                // Cargar audio de nueva orden si está disponible
                var audioManager = AudioManager.Current;
             
                var stream = await FileSystem.OpenAppPackageFileAsync(Path.Combine("AudioFile", "alarm2.mp3"));
                _audioPlayer = audioManager.CreatePlayer(stream);

                _initialized = true;
            }
            catch (Exception)
            {
            }
        }

        public async Task NewOrderProcess(Guid orderId)
        {
            try
            {
                var stationSettings =  await stationSettingsService.GetFirstAsync();

                var order = await orderService.GetAsync(orderId);

                if ((stationSettings?.LocationId != null && order?.LocationId != null && stationSettings.LocationId != order.LocationId) || (order?.Items != null && order.KdsTotalItems == 0) )
                {
                     return;
                }

                if (order != null &&  !order.ReceivedAndPrinter)
                {
                    var claimPrint = await orderService.TryClaimOrderPrintAsync(orderId);

                    if (claimPrint)
                    {
                        bool printOk;
                        try
                        {
                            printOk = await printDocumentsService.PrintOrderReceipt(orderId);
                        }
                        catch (Exception)
                        {
                            await orderService.ReleaseOrderPrintAsync(orderId);
                            throw;
                        }

                        if (!printOk)
                        {
                            await orderService.ReleaseOrderPrintAsync(orderId);
                        }
                    }
                }

                if (_initialized && order.Status == OrderStatus.Pending)
                {
                    if (_audioPlayer != null)
                    {
                        _audioPlayer.Play();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public async Task<OrderDTO> ContinueOrderFlow(Guid orderId)
        {
            try
            {
                var order = await orderService.GetAsync(orderId);

                return await ContinueOrderFlow(order);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public async Task<OrderDTO> ContinueOrderFlow(OrderDTO order)
        {
            // The order as it was: a step that is not saved leaves it so.
            var unsaved = order;
            var previousStatus = order?.Status;
            var previousStartPreparation = order?.StartPreparationTimeUtC;
            var previousReadyForPickup = order?.ReadyForPickupTimeUtC;
            var previousPreparerUserId = order?.PreparerUserId;
            var previousPreparerPerson = order?.PreparerPerson;

            try
            {
                EventNotificationParameters eventNotificationParameters = new EventNotificationParameters();
                switch (order.Status)
                {
                    case OrderStatus.Pending:

                        order.Status = OrderStatus.Preparing;
                        order.StartPreparationTimeUtC = DateTime.UtcNow;

                        eventNotificationParameters.EventNotificationType = EventNotificationType.StartPreparationTime;


                        var userlogged = await userAuthenticationService.GetFirstAsync();

                        if (userlogged != null)
                        {
                            var user = await userService.Get(userlogged.UserId);

                            order.PreparerUserId = userlogged?.UserId;
                            order.PreparerPerson = user?.Person;
                        }

                        break;


                    case OrderStatus.Preparing:
                        order.Status = OrderStatus.Ready;
                        order.ReadyForPickupTimeUtC = DateTime.UtcNow;
                        eventNotificationParameters.EventNotificationType = EventNotificationType.ReadyToPickupTime;
                        break;

                    case OrderStatus.Ready:
                        switch (order.OrderType)
                        {
                            case OrderType.CarryForward:
                                order.Status = OrderStatus.Delivering;
                                eventNotificationParameters.EventNotificationType = EventNotificationType.DeliveringTime;
                                break;
                            case OrderType.InContainer:
                                order.Status = OrderStatus.Completed;
                                eventNotificationParameters.EventNotificationType = EventNotificationType.CompleteTime; 
                                break;

                            default:
                                order.Status = OrderStatus.Closed;
                                eventNotificationParameters.EventNotificationType = EventNotificationType.CompleteTime;
                                break;
                        }
                        break;

                    case OrderStatus.Delivering:
                        order.Status = OrderStatus.Closed;
                        eventNotificationParameters.EventNotificationType = EventNotificationType.CompleteTime;
                        break;

                }

                order = await orderService.SaveAsync(order);
                if (order != null)
                {
                    await signalRNotificationsService.ChangeOrderStatusNotificationAsync(order.Id);
                    eventNotificationParameters.order = order;
                    eventNotificationSettingsService.SendEventNotificationAsync(eventNotificationParameters);
                }

            }
            catch (Exception)
            {
                if (order != null && order == unsaved)
                {
                    order.Status = previousStatus!.Value;
                    order.StartPreparationTimeUtC = previousStartPreparation;
                    order.ReadyForPickupTimeUtC = previousReadyForPickup;
                    order.PreparerUserId = previousPreparerUserId;
                    order.PreparerPerson = previousPreparerPerson;
                }
            }
            return order;
        }

        // Retrocede una etapa del flujo y normaliza tiempos
        public async Task<OrderDTO> BackOrderFlow(OrderDTO order)
        {
            try
            {
                EventNotificationParameters eventNotificationParameters = new EventNotificationParameters();
                var previousStatus = order.Status;
                var previousStartPreparation = order.StartPreparationTimeUtC;
                var previousReadyForPickup = order.ReadyForPickupTimeUtC;

                switch (order.Status)
                {
                    case OrderStatus.Preparing:
                        // Volver a pendiente y limpiar StartPreparation
                        order.Status = OrderStatus.Pending;
                        order.StartPreparationTimeUtC = null;
                        eventNotificationParameters.EventNotificationType = EventNotificationType.OrderStatusChanged;
                        break;

                    case OrderStatus.Ready:
                        // Volver a preparación y limpiar ReadyForPickup
                        order.Status = OrderStatus.Preparing;
                        order.ReadyForPickupTimeUtC = null;
                        eventNotificationParameters.EventNotificationType = EventNotificationType.StartPreparationTime;
                        break;

                    case OrderStatus.Delivering:
                    case OrderStatus.Completed:
                        order.Status = OrderStatus.Ready;
                        eventNotificationParameters.EventNotificationType = EventNotificationType.ReadyToPickupTime;
                        break;
                    default:
                        // Si ya está en Pending (o cualquier otro no retrocedible), el estado no cambia
                        break;
                }

                try
                {
                    order = await orderService.SaveAsync(order);
                }
                catch (Exception)
                {
                    order.Status = previousStatus;
                    order.StartPreparationTimeUtC = previousStartPreparation;
                    order.ReadyForPickupTimeUtC = previousReadyForPickup;
                    throw;
                }
                if (order != null)
                {
                    await signalRNotificationsService.ChangeOrderStatusNotificationAsync(order.Id);
                    eventNotificationParameters.order = order;
                    eventNotificationSettingsService.SendEventNotificationAsync(eventNotificationParameters);
                }
            }
            catch (Exception)
            {
            }
            return order;
        }
    }
}
