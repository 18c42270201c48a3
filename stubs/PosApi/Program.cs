// Stands in for the business server's start: `dotnet run --project stubs/PosApi -- --urls http://127.0.0.1:5080`.
using PosApi;

Server.Build(args).Run();

namespace PosApi
{
    public static class Server
    {
        /// <summary>The whole replacement as one host (tests start it on a loopback port of their own).</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Services.ConfigureHttpJsonOptions(o => { o.SerializerOptions.PropertyNamingPolicy = null; o.SerializerOptions.PropertyNameCaseInsensitive = true; });
            builder.Services.AddSignalR().AddJsonProtocol(o => o.PayloadSerializerOptions.PropertyNamingPolicy = null);
            builder.Services.AddSingleton<Store>();
            builder.Services.AddSingleton<HubDevices>();
            builder.Services.AddSingleton<RawPrinter>();
            builder.Services.AddHostedService(s => s.GetRequiredService<RawPrinter>());
            var app = builder.Build();
            app.UseStaticFiles();
            app.MapHub<PosHub>("/signalRHub");
            Endpoints.Map(app);
            return app;
        }
    }
}
