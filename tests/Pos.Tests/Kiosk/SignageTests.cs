using Bunit;
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pos.Components.Layout;
using Pos.Helper;
using Pos.Tests.PosApiTests;
using ShareServices.ClientServices;
using Xunit;
using SignagePage = Pos.Components.Pages.DigitalSignage.Index;

namespace Pos.Tests.Kiosk;

// The ads manager / digital signage player as the program joins it (AddPos), playing the playlist the server holds for
// every device; the JS players are bunit's JS interop, which records what the page asks of them.
public sealed class SignageTests : BunitContext, IClassFixture<PosApiServer>, IAsyncLifetime
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
    private readonly string db = Path.Combine(Path.GetTempPath(), $"pos-signage-{Guid.NewGuid():N}.db3");

    public SignageTests(PosApiServer server)
    {
        var settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["ApiUrl"] = server.Url }).Build();
        Services.AddSingleton<IConfiguration>(settings).AddPos(settings);
        Services.ConfigureDbContext<ApplicationDbContext>(o => o.UseSqlite($"Data Source={db};Pooling=False"));
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    private async Task<IRenderedComponent<SignagePage>> Play(params DigitalSignageItem[] items)
    {
        await Services.GetRequiredService<IDigitalSignageService>().SaveAsync(new DigitalSignageDTO { ImageTransitionSeconds = 1, Items = [.. items] });
        var cut = Render<BlankLayout>(p => p.Add(l => l.Body, b => { b.OpenComponent<SignagePage>(0); b.CloseComponent(); }));
        return cut.FindComponent<SignagePage>();
    }

    private string[] Calls() => JSInterop.Invocations.Select(i => $"{i.Identifier}({string.Join(",", i.Arguments.Take(3))})").Where(c => c.StartsWith("signage.")).ToArray();

    [Fact]
    public async Task The_player_shows_the_items_from_the_server_in_turn_an_image_on_its_timer_then_a_video_and_an_embed()
    {
        var page = await Play(
            new DigitalSignageItem { Order = 2, MediaType = DigitalSignageMediaType.Embed, VideoUrl = "https://www.youtube.com/watch?v=aqz-KE-bpKQ" },
            new DigitalSignageItem { Order = 0, MediaType = DigitalSignageMediaType.Image, Attachment = new AttachmentTB { FullUrl = "http://media.test/menu.svg" } },
            new DigitalSignageItem { Order = 1, MediaType = DigitalSignageMediaType.Video, VideoUrl = "http://media.test/promo.webm" },
            new DigitalSignageItem { Order = 3, MediaType = DigitalSignageMediaType.Image, Attachment = new AttachmentTB() }); // nothing to show

        page.WaitForAssertion(() => Assert.Contains("url('http://media.test/menu.svg')", page.Markup), Wait);
        page.WaitForAssertion(() => Assert.Equal("http://media.test/promo.webm", page.Find("video#signage-video").GetAttribute("src")), Wait);
        page.WaitForAssertion(() => Assert.Equal(["signage.destroy()", "signage.destroy()", "signage.playVideo(signage-video,False)"], Calls()), Wait);

        await page.Find("video").TriggerEventAsync("onended", EventArgs.Empty);
        page.WaitForAssertion(() => Assert.Equal("signage.playEmbed(signage-embed,youtube,aqz-KE-bpKQ)", Calls().Last()), Wait);
        Assert.NotNull(page.Find("#signage-embed"));

        await page.InvokeAsync(page.Instance.OnVideoEnded);
        page.WaitForAssertion(() => Assert.Contains("url('http://media.test/menu.svg')", page.Markup), Wait);
    }

    [Fact]
    public async Task An_empty_playlist_shows_that_nothing_is_configured()
    {
        var page = await Play();

        page.WaitForAssertion(() => Assert.Contains("No content configured", page.Markup), Wait);
        Assert.Empty(Calls());
    }

    public Task InitializeAsync() => Task.CompletedTask;

    async Task IAsyncLifetime.DisposeAsync()
    {
        await DisposeAsync();
        File.Delete(db);
    }
}
