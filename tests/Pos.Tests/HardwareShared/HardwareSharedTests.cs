using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using HardwareShared;
using HardwareShared.Drivers;
using HardwareShared.Platforms.Android;
using ShareServices.ClientServices;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Pos.Tests.HardwareShared
{

    public class HardwareSharedTests(PosApiServer server) : IClassFixture<PosApiServer>
    {
        static readonly byte[] Preamble = [.. new byte[512], 0x18, 0x1B, 0x40];

        // The drivers as a hub joins them: real transport, renderer and PDF service (against the server replacement).
        HardwareDriverResolver Resolver()
        {
            var transport = new RawHardwareTransport();
            return new HardwareDriverResolver(new IHardwareDeviceDriver[]
            {
                new PrinterDriver(transport, new EscPosRenderer(), new PdfGenerationService(server.Client())),
                new CashDrawerDriver(transport), new ScaleDriver(), new ScannerDriver()
            });
        }

        Task<HardwareResponseDTO> Run(HardwareDeviceType type, string path, HardwareCommandDTO cmd, HardwareDeviceConfig? config = null)
            => Resolver().Resolve(type)!.ExecuteAsync(
                new HardwareDeviceDTO { DeviceType = type, ConnectionPath = path, PaperWidthInch = 2m, Config = config! }, cmd);

        // The receipt of an order the server holds (PrintJob), or a PDF handed in whole (PrintPdf), printed on a network printer.
        [Theory]
        [InlineData(HardwareActionType.PrintJob)]
        [InlineData(HardwareActionType.PrintPdf)]
        public async Task PrintJob_PdfIsRasterisedAndSentToNetworkPrinter(HardwareActionType action)
        {
            var order = await new OrderService(server.Client(), BrowserStorage.Service()).SaveAsync(new OrderDTO
            {
                OrderType = OrderType.DineIn, Status = OrderStatus.Pending, LocationId = PosApiServer.Location, SubtotalAmt = 9.5m, TotalAmt = 9.5m,
                Items = [new OrderItemDTO { Qty = 1, SubtotalAmt = 9.5m, Product = new ProductDTO { Name = "Veggie Wrap" } }],
            });
            using var peer = new Peer(null);
            var resp = await Run(HardwareDeviceType.Printer, peer.Path, new HardwareCommandDTO
            {
                Action = action,
                PrintJob = new HardwarePrintJob { Kind = PrintJobKind.Receipt, OrderId = order.Id },
                Print = new HardwarePrintData { PdfBytes = Pdf(144, 144, 36, 36, 72, 36) }
            });

            Assert.True(resp.Success, resp.Error);
            var sent = await peer.Received;
            Assert.Equal(Preamble, sent[..515]);
            Assert.Equal(new byte[] { 0x1B, 0x40, 0x1D, 0x76, 0x30, 0x00, 50, 0 }, sent[515..523]); // init, raster 400 dots wide
            Assert.Equal(new byte[] { 0x1B, 0x64, 0x03, 0x1D, 0x56, 0x42, 0x00 }, sent[^7..]);
        }

        // A 2x2 inch page with a black bar 36pt..72pt from the top, at 2" paper: 400 dots (406 cut to a byte), 400 rows.
        [Theory]
        [InlineData(2.0, 50, 400)]
        [InlineData(0.0, 48, 384)] // no width given: 384 dots
        public async Task Renderer_RasterMatchesPageSizeAndDarkRows(double paperWidth, int rowBytes, int heightDots)
        {
            var path = WriteTemp(Pdf(144, 144, 36, 36, 72, 36));
            var bytes = (await new EscPosRenderer().RenderPdfToEscPosAsync(path, (decimal)paperWidth))!;

            var rows = new List<byte[]>();
            int at = 2;
            for (; bytes[at] == 0x1D && bytes[at + 1] == 0x76; )
            {
                Assert.Equal(rowBytes, bytes[at + 4] | bytes[at + 5] << 8);
                int n = bytes[at + 6] | bytes[at + 7] << 8;
                Assert.InRange(n, 1, 24);
                for (int y = 0; y < n; y++) rows.Add(bytes[(at + 8 + y * rowBytes)..(at + 8 + (y + 1) * rowBytes)]);
                at += 8 + n * rowBytes;
            }
            Assert.Equal(bytes.Length - 7, at);
            var dark = Enumerable.Range(0, rows.Count).Where(y => rows[y].Any(b => b != 0)).ToList();
            double scale = heightDots / 144.0;
            Assert.InRange(dark[0], 36 * scale - 1, 36 * scale + 1);
            Assert.InRange(dark[^1], 72 * scale - 2, 72 * scale);
            Assert.Equal(dark[^1] + 1 + 16, rows.Count);          // trimmed: last dark row + 16 blank rows
            Assert.Equal(dark[^1] - dark[0] + 1, dark.Count);     // the bar is solid
            var mid = rows[dark[dark.Count / 2]];
            int first = Enumerable.Range(0, mid.Length * 8).First(x => (mid[x / 8] & 0x80 >> x % 8) != 0);
            Assert.InRange(first, 36 * scale - 1, 36 * scale + 1); // bar starts a quarter in (leftmost dot = high bit)
            Assert.InRange(mid.Sum(b => System.Numerics.BitOperations.PopCount(b)), 72 * scale - 2, 72 * scale + 2); // half the page wide
        }

        [Fact]
        public async Task Renderer_BlankPageGivesNoRaster_MissingFileGivesNull()
        {
            var blank = await new EscPosRenderer().RenderPdfToEscPosAsync(WriteTemp(Pdf(144, 144, 0, 0, 0, 0)), 2m);
            Assert.Equal(new byte[] { 0x1B, 0x40, 0x1B, 0x64, 0x03, 0x1D, 0x56, 0x42, 0x00 }, blank);
            Assert.Null(await new EscPosRenderer().RenderPdfToEscPosAsync(Path.Combine(Path.GetTempPath(), "none.pdf"), 2m));
        }

        [Theory]
        [InlineData("closed")]
        [InlineData("BT|00:11:22:33:44:55|Printer")]
        [InlineData("USB|1208:3605|TM-T20")]
        [InlineData("COM1")]
        [InlineData("")]
        public async Task Transport_FailsWithoutDevice(string path)
        {
            if (path == "closed")
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                path = AndroidPrinterPath.FormatNetwork("127.0.0.1", ((IPEndPoint)l.LocalEndpoint).Port, "P");
                l.Stop();
            }
            Assert.False(await new RawHardwareTransport().SendAsync(path, [1]));
        }

        [Fact]
        public void PrinterPath_FormatsParseBack()
        {
            var net = AndroidPrinterPath.FormatNetwork("192.168.1.20", 9100, "Bar");
            Assert.Equal("NET|192.168.1.20:9100|Bar", net);
            Assert.Equal(("192.168.1.20", 9100), AndroidPrinterPath.GetNetworkEndpoint(net));
            var usb = AndroidPrinterPath.FormatUsb(1208, 3605, "TM");
            Assert.Equal(PrinterTransportKind.Usb, AndroidPrinterPath.GetKind(usb));
            Assert.Equal((1208, 3605), AndroidPrinterPath.GetUsbIds(usb));
            Assert.Equal("00:11:22:33:44:55", AndroidPrinterPath.GetBluetoothMac(AndroidPrinterPath.FormatBluetooth("00:11:22:33:44:55", "P")));
            Assert.Null(AndroidPrinterPath.GetNetworkEndpoint(usb));
        }

        [Theory]
        [InlineData("NET|192.168.1.20|Bar", PrinterTransportKind.Network)]
        [InlineData("NET|:9100|Bar", PrinterTransportKind.Network)]
        [InlineData("NET|host:port|Bar", PrinterTransportKind.Network)]
        [InlineData("USB|12-34|TM", PrinterTransportKind.Usb)]
        [InlineData("usb|1:2|TM", PrinterTransportKind.Unknown)]
        [InlineData("BT", PrinterTransportKind.Unknown)]
        [InlineData(null, PrinterTransportKind.Unknown)]
        public void PrinterPath_BadInputParsesToNothing(string? path, PrinterTransportKind kind)
        {
            Assert.Equal(kind, AndroidPrinterPath.GetKind(path!));
            Assert.Null(AndroidPrinterPath.GetNetworkEndpoint(path!));
            Assert.Null(AndroidPrinterPath.GetUsbIds(path!));
            Assert.Null(AndroidPrinterPath.GetBluetoothMac(path!));
        }

        [Fact]
        public async Task Drawer_OpenSendsKickThroughPrinterPath()
        {
            using var peer = new Peer(null);
            var resp = await Run(HardwareDeviceType.CashDrawer, peer.Path, new HardwareCommandDTO { Action = HardwareActionType.OpenDrawer });
            Assert.True(resp.Success);
            Assert.Equal(Preamble.Concat(EscPosCommands.DrawerOpen), await peer.Received);
        }

        [Theory]
        [InlineData(null, "W\r", "ST,GS,+ 12.34 kg\r\n", "12.34", "kg", true)]
        [InlineData(null, "W\r", "ST,GS,- 1.25 kg\r\n", "-1.25", "kg", true)]
        [InlineData(null, "W\r", "US,GS,+ 12.30 kg\r\n", "12.30", "kg", false)] // still settling
        [InlineData("P", "P\r", "0.750\r", "0.750", "lb", true)]
        public async Task Scale_ReadsWeightFromNetworkPeer(string? protocol, string poll, string reply, string weight, string unit, bool stable)
        {
            using var peer = new Peer(reply);
            var resp = await Run(HardwareDeviceType.Scale, peer.Path, new HardwareCommandDTO { Action = HardwareActionType.ReadWeight },
                config: new HardwareDeviceConfig { ScaleProtocol = protocol! });
            Assert.True(resp.Success, resp.Error);
            Assert.Equal(poll, Encoding.ASCII.GetString(await peer.Received));
            Assert.Equal(decimal.Parse(weight, System.Globalization.CultureInfo.InvariantCulture), resp.ScaleResult!.Weight);
            Assert.Equal(unit, resp.ScaleResult.Unit);
            Assert.Equal(stable, resp.ScaleResult.Stable);
        }

        [Fact]
        public async Task Scanner_ReadsCodeAndStripsSuffix()
        {
            using var peer = new Peer("4006381333931#\r\n", polled: false);
            var resp = await Run(HardwareDeviceType.Scanner, peer.Path, new HardwareCommandDTO { Action = HardwareActionType.ReadBarcode },
                config: new HardwareDeviceConfig { ScannerSuffix = "#" });
            Assert.True(resp.Success, resp.Error);
            Assert.Equal("4006381333931", resp.ScanResult);
        }

        [Theory]
        [InlineData(HardwareDeviceType.Printer, HardwareActionType.ReadWeight, "Unsupported action ReadWeight for printer")]
        [InlineData(HardwareDeviceType.CashDrawer, HardwareActionType.PrintJob, "Unsupported action PrintJob for cash drawer")]
        [InlineData(HardwareDeviceType.Scale, HardwareActionType.OpenDrawer, "Unsupported action OpenDrawer for scale")]
        [InlineData(HardwareDeviceType.Scanner, HardwareActionType.PrintPdf, "Unsupported action PrintPdf for scanner")]
        [InlineData(HardwareDeviceType.Scale, HardwareActionType.ReadWeight, "Scale read over Usb transport not implemented yet (use Network/TCP scale)")]
        public async Task Drivers_RefuseWhatTheyCannotDo(HardwareDeviceType type, HardwareActionType action, string error)
        {
            var resp = await Run(type, "USB|1:2|X", new HardwareCommandDTO { Action = action });
            Assert.False(resp.Success);
            Assert.Equal(error, resp.Error);
        }

        [Fact]
        public void AppLifecycle_ResumedOnlyOnReturnFromBackground()
        {
            int resumed = 0;
            Action count = () => resumed++;
            AppLifecycle.Resumed += count;
            try
            {
                AppLifecycle.MarkForeground();
                Assert.Equal(0, resumed);
                AppLifecycle.MarkBackground();
                Assert.False(AppLifecycle.IsForeground);
                AppLifecycle.MarkForeground();
                AppLifecycle.MarkForeground();
                Assert.True(AppLifecycle.IsForeground);
                Assert.Equal(1, resumed);
            }
            finally { AppLifecycle.Resumed -= count; }
        }

        // AppShutdown ends the process, so it runs in a child (this assembly, started with the hook below).
        [Fact]
        public async Task AppShutdown_QuitsOnceThenKillsTheProcess()
        {
            var dll = typeof(HardwareSharedTests).Assembly.Location;
            var psi = new ProcessStartInfo("dotnet", ["exec", dll]) { RedirectStandardOutput = true };
            psi.Environment["DOTNET_STARTUP_HOOKS"] = dll;
            psi.Environment["POS_TEST_APPSHUTDOWN"] = "1";
            using var child = Process.Start(psi)!;
            var output = await child.StandardOutput.ReadToEndAsync().WaitAsync(TimeSpan.FromSeconds(15));
            await child.WaitForExitAsync();
            Assert.Equal("quit\n", output);
            Assert.NotEqual(0, child.ExitCode);
        }

        static byte[] Pdf(double w, double h, double x, double top, double bw, double bh)
        {
            var builder = new PdfDocumentBuilder();
            var page = builder.AddPage(w, h);
            if (bw > 0) page.DrawRectangle(new PdfPoint(x, h - top - bh), bw, bh, 0, fill: true);
            return builder.Build();
        }

        static string WriteTemp(byte[] pdf)
        {
            var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.pdf");
            File.WriteAllBytes(path, pdf);
            return path;
        }

        /// <summary>A device on 127.0.0.1: reads what it is sent (when polled; up to a line end when it has a reply), then answers.</summary>
        sealed class Peer : IDisposable
        {
            readonly TcpListener listener = new(IPAddress.Loopback, 0);
            public Task<byte[]> Received { get; }
            public string Path { get; }

            public Peer(string? reply, bool polled = true)
            {
                listener.Start();
                Path = AndroidPrinterPath.FormatNetwork("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "Peer");
                Received = Serve(reply, polled);
            }

            async Task<byte[]> Serve(string? reply, bool polled)
            {
                using var client = await listener.AcceptTcpClientAsync();
                var stream = client.GetStream();
                var got = new MemoryStream();
                var buf = new byte[4096];
                int n;
                while (polled && (n = await stream.ReadAsync(buf)) > 0)
                {
                    got.Write(buf, 0, n);
                    if (reply != null && (buf[n - 1] == '\r' || buf[n - 1] == '\n')) break;
                }
                if (reply != null) await stream.WriteAsync(Encoding.ASCII.GetBytes(reply));
                return got.ToArray();
            }

            public void Dispose() => listener.Stop();
        }
    }
}

/// <summary>Startup hook for the AppShutdown test's child process: asks for shutdown twice, then waits to be killed.</summary>
internal class StartupHook
{
    public static void Initialize()
    {
        if (Environment.GetEnvironmentVariable("POS_TEST_APPSHUTDOWN") != "1") return;
        Microsoft.Maui.Controls.Application.QuitHandler = () => Console.Out.Write("quit\n");
        _ = new Microsoft.Maui.Controls.Application();
        AppShutdown.Request();
        AppShutdown.Request();
        Thread.Sleep(10000);
        Console.Out.Write("alive\n");
    }
}
