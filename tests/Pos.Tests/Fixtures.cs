using System.Net;
using System.Text;
using System.Text.Json;
using AKSoftware.Localization.MultiLanguages;
using AngleSharp.Dom;
using Blazored.LocalStorage;
using Bunit;
using DBModel;
using HardwareShared;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.JSInterop;
using Pos.Components.Layout;
using Pos.Helper;
using Pos.Services;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests;

/// <summary>The business server replacement on a loopback port of its own, with its seed data and its stand-in network
/// printer writing each job to a folder of its own.</summary>
public sealed class PosApiServer : IAsyncLifetime
{
    // Seed data: the location, its dining room and kitchen printer, the Manager and Cashier roles, the admin and the cashier.
    public static readonly Guid Location = Guid.Parse("5eed0000-0000-4000-8000-000000000002");
    public static readonly Guid DiningRoom = Guid.Parse("5eed0000-0000-4000-8000-000000000003");
    public static readonly Guid Kitchen = Guid.Parse("5eed0000-0000-4000-8000-000000000005");
    public static readonly Guid Manager = Guid.Parse("5eed0000-0000-4000-8000-00000000000a"), Cashier = Guid.Parse("5eed0000-0000-4000-8000-00000000000b");
    public const string Admin = "5eed0000-0000-4000-8000-00000000001e", CashierUser = "5eed0000-0000-4000-8000-00000000001f";
    private WebApplication app = null!;

    public string Url { get; private set; } = "";
    public string Jobs { get; } = Path.Combine(Path.GetTempPath(), $"pos-print-{Guid.NewGuid():N}");

    /// <summary>The folder the replacement serves update packages from (AppUpdate:PackageFolder).</summary>
    public string Packages => Path.Combine(Jobs, "packages");

    public HttpClient Client() => new() { BaseAddress = new Uri(Url + "/") };

    /// <summary>A printer of the station on the stand-in network printer.</summary>
    public PrinterTB Printer(string name, Guid? virtualPrinterId = null) => new()
    {
        Name = name, PaperWidth = 3.14m, PaperHeight = 11, VirtualPrinterId = virtualPrinterId,
        PrinterPath = AndroidPrinterPath.FormatNetwork("127.0.0.1", app.Services.GetRequiredService<PosApi.RawPrinter>().Port, name),
    };

    public async Task InitializeAsync()
    {
        // Port 0 for both the web server and the raw printer lets the system pick free ports, so
        // test classes that each start a replacement do not collide. Jobs receives every printed
        // job.
        app = PosApi.Server.Build(["--urls", "http://127.0.0.1:0", "--Printer:Port", "0", "--Printer:OutputFolder", Jobs, "--AppUpdate:PackageFolder", Packages]);
        await app.StartAsync();
        // The real address is only known once the server is bound, so Url stays empty until
        // InitializeAsync has run.
        Url = app.Urls.First();
    }

    public async Task DisposeAsync()
    {
        await app.DisposeAsync();
        // The server is disposed first so that its printer stops writing into Jobs. The recursive
        // delete also removes the packages folder inside it.
        Directory.Delete(Jobs, true);
    }
}

/// <summary>The terminal's local database on a temporary SQLite file; <see cref="Open"/> again to read it back as after a restart.</summary>
public sealed class LocalDb : IDisposable
{
    private readonly string path = Path.Combine(Path.GetTempPath(), $"pos-test-{Guid.NewGuid():N}.db3");
    private readonly List<DalService> opened = [];

    public DalService Open()
    {
        // Pooling is off so each connection closes when its context is disposed, and Dispose can
        // then delete the file. Every Open makes a new context on the same file, so it reads back
        // what earlier contexts saved.
        var options = new DbContextOptionsBuilder<ApplicationDbContext>().UseSqlite($"Data Source={path};Pooling=False").Options;
        var dal = new DalService(new ApplicationDbContext(options));
        opened.Add(dal);
        return dal;
    }

    public void Dispose()
    {
        // All contexts ever opened, including those the app's scopes took, are disposed before the
        // file is deleted, so no connection still holds it.
        opened.ForEach(d => d.Dispose());
        File.Delete(path);
    }
}

/// <summary>The app's data folder (Preferences, SecureStorage, FileSystem.AppDataDirectory) is a temporary one for each test run.</summary>
internal static class TestDataFolder
{
    /// <summary>
    /// A module initializer runs before any test code in this assembly, so the variable is set
    /// before the app first reads POS_DATA_DIR. The process id gives each test run its own folder.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Use() =>
        Environment.SetEnvironmentVariable("POS_DATA_DIR", Path.Combine(Path.GetTempPath(), $"pos-tests-{Environment.ProcessId}"));
}

public static class TestServices
{
    /// <summary>The app's services joined as the program joins them (<see cref="Pos.PosServices.AddPos"/>), on the business
    /// server replacement, a browser store of the test's own and a temporary local database.</summary>
    public static IServiceCollection AddPos(this IServiceCollection services, string serverUrl, LocalDb db)
    {
        // Both the API and the registry point at the same replacement.
        var settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["ApiUrl"] = serverUrl, ["RegistryUrl"] = serverUrl }).Build();
        // TryAdd keeps a NavigationManager that is already registered; TestNavigation is used only
        // where there is none.
        services.TryAddSingleton<NavigationManager, TestNavigation>();
        // The same settings object is registered and handed to AddPos, so the app's services and
        // the test read the same URLs.
        services.AddSingleton<IConfiguration>(settings).AddPos(settings);
        // Service() builds its own provider and store each time, so every collection starts with
        // empty browser storage.
        services.AddSingleton<ILocalStorageService>(BrowserStorage.Service());
        // Scoped, so each scope gets a fresh context on the test's single database file.
        services.AddScoped<IDalService>(_ => db.Open());
        return services;
    }
}

/// <summary>The app as the program joins it (<see cref="TestServices.AddPos"/>) in a bunit context, on the server
/// replacement of the test class and a local database of each test's own.</summary>
public abstract class PosApp : BunitContext, IClassFixture<PosApiServer>, IAsyncLifetime
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
    protected readonly PosApiServer server;
    private readonly LocalDb db = new();

    protected PosApp(PosApiServer server)
    {
        this.server = server;
        // In loose mode, JS calls that no test set up return default values instead of failing the
        // render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddPos(server.Url, db);
    }

    protected T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    protected string Text(string key) => Get<ILanguageContainerService>().Keys[key];

    protected string Location => Get<NavigationManager>().Uri;

    // What the local database holds, read afresh (the page's own context may hold unsaved changes).
    protected T? Stored<T>() where T : class => db.Open().GetAllAsNoTracking<T>()?.FirstOrDefault();

    // The user (the admin unless named) signed in on this terminal, working in the given role.
    protected async Task SignIn(Guid role, string user = PosApiServer.Admin)
    {
        var users = Get<IUserAuthenticationService>();
        await users.DeleteDefaultAsync();
        await users.SaveAsync(new UserAuthenticationTB { UserId = user, SelectedRole = new RoleDTO { Id = role } });
    }

    // The page at the route, alone on the screen, inside BlankLayout and the given layout, where the router puts it.
    protected async Task<IRenderedComponent<BlankLayout>> Page<TPage>(string route, Type? layout = null) where TPage : IComponent
    {
        // Earlier renders are disposed so that only the new page is on screen.
        await DisposeComponentsAsync();
        // The navigation happens before the render, so the page already sees its route when it
        // initialises.
        Get<NavigationManager>().NavigateTo(route);
        RenderFragment page = b => { b.OpenComponent<TPage>(0); b.CloseComponent(); };
        // The layout receives the page as its Body parameter, as the router would hand it over.
        RenderFragment body = layout == null ? page : b => { b.OpenComponent(0, layout); b.AddAttribute(1, "Body", page); b.CloseComponent(); };
        return Render<BlankLayout>(p => p.Add(l => l.Body, body));
    }

    // The input of the field labelled with the text of the key.
    protected IElement Input<T>(IRenderedComponent<T> cut, string key) where T : IComponent =>
        cut.FindAll(".mud-input-control").First(c => c.QuerySelector("label")?.TextContent == Text(key)).QuerySelector("input")!;

    public virtual Task InitializeAsync() => Task.CompletedTask;

    async Task IAsyncLifetime.DisposeAsync()
    {
        // The SignalR hub is stopped while its service can still be resolved. DisposeAsync below
        // tears down the container.
        if (Get<ISignalRNotificationsService>().HubConnection is { } hub) await hub.DisposeAsync();
        await DisposeAsync();
        // The database goes last, after the app's scopes have released their contexts.
        db.Dispose();
    }
}

/// <summary>Stands for the business server: answers every request with the given status and JSON, and keeps what it was sent.</summary>
public class ServerStandIn(HttpStatusCode status, object? body) : HttpMessageHandler
{
    public List<(HttpRequestMessage Request, string Body)> Received { get; } = new();

    public HttpClient Client() => new(this) { BaseAddress = new Uri("http://server.test/") };

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // The body text is read at send time and kept with the request; a request without content
        // is stored as "".
        Received.Add((request, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
        // Every request gets the same status and the same body. A null body is serialised as JSON
        // null.
        return new HttpResponseMessage(status) { Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json") };
    }
}

/// <summary>The browser's localStorage behind the real Blazored.LocalStorage service.</summary>
public class BrowserStorage : IJSRuntime
{
    private readonly Dictionary<string, string> items = new();

    public static ILocalStorageService Service() =>
        new ServiceCollection().AddBlazoredLocalStorage().AddSingleton<IJSRuntime, BrowserStorage>()
            .BuildServiceProvider().GetRequiredService<ILocalStorageService>();

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) => InvokeAsync<TValue>(identifier, CancellationToken.None, args);

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
    {
        // Every localStorage call that Blazored makes passes the key first. Any other identifier
        // throws.
        var key = (string)args![0]!;
        object? result = identifier switch
        {
            "localStorage.getItem" => items.GetValueOrDefault(key),
            "localStorage.setItem" => items[key] = (string)args[1]!,
            "localStorage.removeItem" => items.Remove(key),
            _ => throw new NotSupportedException(identifier),
        };
        // setItem yields the stored string and removeItem yields a bool. When that does not fit
        // TValue, the caller gets default.
        return new(result is TValue value ? value : default!);
    }
}

public class TestNavigation : NavigationManager
{
    /// <summary>
    /// Base and start URI are the same, so after navigating, Uri ends with the route alone.
    /// </summary>
    public TestNavigation() => Initialize("http://pos.test/", "http://pos.test/");

    protected override void NavigateToCore(string uri, NavigationOptions options) => Uri = ToAbsoluteUri(uri).ToString();
}
