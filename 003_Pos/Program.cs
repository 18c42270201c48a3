// The program's start: the ASP.NET Core Blazor host standing in for MAUI's (the missing MauiProgram). It registers what
// the components inject, creates Pos.App and drives its lifecycle: OnStart once the host has started, OnSleep when it stops.
using Microsoft.Maui.Storage;
using Pos;
using Pos.Services;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets(); // MudBlazor's css/js from its package, also outside Development
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddPos(builder.Configuration);

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<Pos.Components.App>().AddInteractiveServerRenderMode();

// The app's own services live as long as the program, in one scope of their own.
using var scope = app.Services.CreateScope();
var stationSettingsService = scope.ServiceProvider.GetRequiredService<IStationSettingsService>();
var station = await stationSettingsService.GetFirstAsync();
// Overrides the ApiUrl from settings that AddPos applied; HttpClients built after this point use
// the station's address.
if (!string.IsNullOrWhiteSpace(station?.ApiUrl))
    ShareLibrary.Helper.BaseAddress = station.ApiUrl;
ShareLibrary.Helper.DeviceId = await stationSettingsService.GetDeviceIdNumber();
// Null when neither SecureStorage nor Preferences holds a secret.
ShareLibrary.Helper.DeviceSecret = await SecureStorage.Default.GetAsync("enroll_device_secret") ?? Preferences.Get("enroll_device_secret", null);

// Built from the long-lived scope, so App's dependencies live as long as the program.
var posApp = ActivatorUtilities.CreateInstance<App>(scope.ServiceProvider);
var timedHostedService = scope.ServiceProvider.GetRequiredService<ITimedHostedService>();
Microsoft.Maui.Controls.Application.QuitHandler = app.Lifetime.StopApplication;
// Runs only after the host has started. StartAsync is not awaited, so the host does not wait for
// it.
app.Lifetime.ApplicationStarted.Register(() => { posApp.SendStart(); timedHostedService.StartAsync(); });
// Stops the timer before App is told to sleep.
app.Lifetime.ApplicationStopping.Register(() => { timedHostedService.StopAsync(); posApp.SendSleep(); });
app.Run();

namespace Pos
{
    using AKSoftware.Localization.MultiLanguages;
    using Blazored.LocalStorage;
    using FluentValidation;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.Extensions.DependencyInjection.Extensions;
    using MudBlazor.Services;
    using Pos.Helper;
    using ShareServices.ClientServices;
    using ShareServices.Helper;

    public static class PosServices
    {
        /// <summary>Everything the components and services inject (tests build the same container).</summary>
        public static IServiceCollection AddPos(this IServiceCollection services, IConfiguration config)
        {
            // The addresses the code names are read through settings, so every run points at this machine.
            EnrollmentService.RegistryUrl = config["RegistryUrl"] ?? EnrollmentService.RegistryUrl;
            // A missing ApiUrl setting keeps the built-in address.
            ShareLibrary.Helper.BaseAddress = config["ApiUrl"] ?? ShareLibrary.Helper.BaseAddress;

            services.AddMudServices();
            services.AddBlazoredLocalStorage();
            // The language file is read from the output folder, not the working directory.
            services.AddSingleton<ILanguageContainerService>(new LanguageContainer(Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "en-US.json")));
            services.AddValidatorsFromAssemblyContaining<App>();
            services.AddDbContext<ApplicationDbContext>();

            // The business server: the station's server (ShareLibrary.Helper.BaseAddress), the token and device headers.
            services.AddScoped<AuthMessageHandler>();
            services.AddScoped(sp => new HttpClient(sp.GetRequiredService<AuthMessageHandler>())
            {
                BaseAddress = new Uri(ShareLibrary.Helper.NormalizeUrl(ShareLibrary.Helper.SafeBaseAddress + "/"))
            });
            services.AddScoped<AuthenticationStateProvider, AuthStateProvider>();
            services.AddSingleton<INotificationService, NotificationService>();
            services.AddSingleton<ISignalRNotificationsService, SignalRNotificationsService>();

            // Every other service: the class named after its interface (IXService -> XService) in 005, 002 and this app.
            var types = new[] { typeof(AuthenticationService), typeof(HardwareShared.AppLifecycle), typeof(App) }.SelectMany(t => t.Assembly.GetTypes());
            // Only exact name pairs register: IOrderService binds to OrderService, but a class
            // named FooImpl implementing IFoo is skipped. TryAddScoped never replaces an existing
            // entry, so the explicit registrations above (such as the singleton
            // INotificationService) must stay before this loop. When two assemblies both have a
            // match, the first one scanned wins.
            foreach (var type in types.Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition))
                foreach (var contract in type.GetInterfaces().Where(i => i.Name == "I" + type.Name))
                    services.TryAddScoped(contract, type);
            return services;
        }
    }
}
