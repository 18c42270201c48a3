using HardwareShared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MudBlazor.Services;
using Pos.Services;
using Pos.Tests.ShareServicesTests;
using ShareServices.ClientServices;
using ShareServices.Helper;

namespace Pos.Tests.Services;

/// <summary>The app's services joined as the program joins them: the client services on the business server replacement,
/// the terminal's own services on a temporary local database; per-user services are scoped, as in the Blazor host.</summary>
public static class PosServices
{
    public static IServiceCollection AddPos(this IServiceCollection services, string serverUrl, LocalDb db)
    {
        services.TryAddSingleton<NavigationManager, TestNavigation>();
        services.AddMudServices();
        services.AddSingleton(new HttpClient { BaseAddress = new Uri(serverUrl + "/") });
        services.AddSingleton(BrowserStorage.Service());
        services.AddScoped<AuthenticationStateProvider, AuthStateProvider>();
        services.AddScoped<AuthMessageHandler>();
        services.AddScoped<IAuthenticationService, AuthenticationService>();
        services.AddScoped<IOrderService, OrderService>();
        services.AddScoped<INotificationService, NotificationService>();
        services.AddScoped<ISignalRNotificationsService, SignalRNotificationsService>();
        services.AddScoped<IEventNotificationSettingsService, EventNotificationSettingsService>();
        services.AddScoped<IUserService, UserService>();
        services.AddScoped<IRoleService, RoleService>();
        services.AddScoped<IShiftEmployeeService, ShiftEmployeeService>();
        services.AddScoped<IPdfGenerationService, PdfGenerationService>();
        services.AddScoped<IHardwareCommandService, HardwareCommandService>();
        services.AddScoped<IDeviceRegistrationService, DeviceRegistrationService>();
        services.AddScoped<IPaymentGatewayService, PaymentGatewayService>();
        services.AddScoped<ISectionTableService, SectionTableService>();
        services.AddScoped<IBusinessService, BusinessService>();
        services.AddScoped<IProductPromotionService, ProductPromotionService>();

        services.AddScoped<IDalService>(_ => db.Open());
        services.AddScoped<IStationSettingsService, StationSettingsService>();
        services.AddScoped<IUserAuthenticationService, UserAuthenticationService>();
        services.AddScoped<IShoppingCartLocalService, ShoppingCartLocalService>();
        services.AddScoped<ICheckPermissionsService, CheckPermissionsService>();
        services.AddScoped<IShiftDrawerService, ShiftDrawerService>();
        services.AddScoped<ITimedHostedService, TimedHostedService>();
        services.AddScoped<ILocalPrinterService, LocalPrinterService>();
        services.AddScoped<IRemotePrinterService, RemotePrinterService>();
        services.AddScoped<IPrinterSettingsService, PrinterSettingsService>();
        services.AddScoped<IRawHardwareTransport, RawHardwareTransport>();
        services.AddScoped<IRawPrinterTransport, RawPrinterTransport>();
        services.AddScoped<IEscPosRenderer, EscPosRenderer>();
        services.AddScoped<IEscPosReceiptRenderer, EscPosReceiptRenderer>();
        services.AddScoped<IPrintDocumentsService, PrintDocumentsService>();
        services.AddScoped<ICashDrawerService, CashDrawerService>();
        services.AddScoped<IOrderProcessService, OrderProcessService>();
        return services;
    }
}
