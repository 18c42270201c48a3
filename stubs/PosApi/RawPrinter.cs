// Stands in for a raw network receipt printer (the "port 9100" kind): listens on 127.0.0.1 at Printer:Port and writes
// every job it receives (the bytes of one connection) to a file in Printer:OutputFolder, so printed bytes can be read.
using System.Net;
using System.Net.Sockets;

namespace PosApi;

public class RawPrinter(IConfiguration config, ILogger<RawPrinter> log) : BackgroundService
{
    private readonly TcpListener listener = new(IPAddress.Loopback, config.GetValue("Printer:Port", 9100));
    private int jobs;

    public string OutputFolder { get; } = Path.GetFullPath(string.IsNullOrWhiteSpace(config["Printer:OutputFolder"])
        ? Path.Combine(Path.GetTempPath(), "posapi-printer") : config["Printer:OutputFolder"]!);

    /// <summary>The port it listens on (the setting, or the one given when the setting is 0).</summary>
    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public override Task StartAsync(CancellationToken cancellationToken)
    {
        Directory.CreateDirectory(OutputFolder);
        listener.Start();
        log.LogInformation("Raw printer listening on {Endpoint}, jobs go to {Folder}", listener.LocalEndpoint, OutputFolder);
        return base.StartAsync(cancellationToken);
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            while (!stoppingToken.IsCancellationRequested)
                _ = Receive(await listener.AcceptTcpClientAsync(stoppingToken), stoppingToken);
        }
        catch (OperationCanceledException) { }
        finally { listener.Stop(); }
    }

    private async Task Receive(TcpClient client, CancellationToken token)
    {
        using (client)
        {
            using var job = new MemoryStream();
            await client.GetStream().CopyToAsync(job, token);
            if (job.Length == 0) return;
            var path = Path.Combine(OutputFolder, $"job-{DateTime.Now:yyyyMMdd-HHmmss}-{Interlocked.Increment(ref jobs):D4}.bin");
            await File.WriteAllBytesAsync(path, job.ToArray(), CancellationToken.None);
            log.LogInformation("Raw printer wrote {Bytes} bytes to {Path}", job.Length, path);
        }
    }
}
