using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Pos.Services;
using Pos.Tests.ShareServicesTests;

namespace Pos.Tests.Services;

/// <summary>The app's services joined as the program joins them (<see cref="Pos.PosServices.AddPos"/>), on the business
/// server replacement, a browser store of the test's own and a temporary local database.</summary>
public static class PosServices
{
    public static IServiceCollection AddPos(this IServiceCollection services, string serverUrl, LocalDb db)
    {
        var settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["ApiUrl"] = serverUrl, ["RegistryUrl"] = serverUrl }).Build();
        services.TryAddSingleton<NavigationManager, TestNavigation>();
        services.AddSingleton<IConfiguration>(settings).AddPos(settings);
        services.AddSingleton<ILocalStorageService>(BrowserStorage.Service());
        services.AddScoped<IDalService>(_ => db.Open());
        return services;
    }
}
