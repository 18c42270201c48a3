using System.Net;
using System.Text;
using System.Text.Json;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Pos.Tests.ShareServicesTests;

/// <summary>Stands for the business server: answers every request with the given status and JSON, and keeps what it was sent.</summary>
public class ServerStandIn(HttpStatusCode status, object? body) : HttpMessageHandler
{
    public List<(HttpRequestMessage Request, string Body)> Received { get; } = new();

    public HttpClient Client() => new(this) { BaseAddress = new Uri("http://server.test/") };

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Received.Add((request, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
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
        var key = (string)args![0]!;
        object? result = identifier switch
        {
            "localStorage.getItem" => items.GetValueOrDefault(key),
            "localStorage.setItem" => items[key] = (string)args[1]!,
            "localStorage.removeItem" => items.Remove(key),
            _ => throw new NotSupportedException(identifier),
        };
        return new(result is TValue value ? value : default!);
    }
}

public class TestNavigation : NavigationManager
{
    public TestNavigation() => Initialize("http://pos.test/", "http://pos.test/");

    protected override void NavigateToCore(string uri, NavigationOptions options) => Uri = ToAbsoluteUri(uri).ToString();
}
