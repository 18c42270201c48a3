using Bunit;
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using ShareServices.ClientServices;
using Xunit;
using SignagePage = Pos.Components.Pages.DigitalSignage.Index;

namespace Pos.Tests.Kiosk;

// The ads manager / digital signage player as the program joins it, playing the playlist the server holds for every
// device; the JS players are bunit's JS interop, which records what the page asks of them.
public sealed class SignageTests(PosApiServer server) : PosApp(server)
{
    /// <summary>
    /// The playlist is saved on the server before the page opens. One-second image transitions let
    /// the image give way quickly enough for the waits below.
    /// </summary>
    private async Task<IRenderedComponent<SignagePage>> Play(params DigitalSignageItem[] items)
    {
        await Get<IDigitalSignageService>().SaveAsync(new DigitalSignageDTO { ImageTransitionSeconds = 1, Items = [.. items] });
        return (await Page<SignagePage>("digitalsignage")).FindComponent<SignagePage>();
    }

    /// <summary>
    /// Keeps only the player's calls, with up to three arguments each in their ToString form, so a
    /// bool shows as "False".
    /// </summary>
    private string[] Calls() => JSInterop.Invocations.Select(i => $"{i.Identifier}({string.Join(",", i.Arguments.Take(3))})").Where(c => c.StartsWith("signage.")).ToArray();

    [Fact]
    public async Task The_player_shows_the_items_from_the_server_in_turn_an_image_on_its_timer_then_a_video_and_an_embed()
    {
        // The items are passed out of order: Order sets the sequence (image, video, embed). The
        // last image has no attachment and is never shown.
        var page = await Play(
            new DigitalSignageItem { Order = 2, MediaType = DigitalSignageMediaType.Embed, VideoUrl = "https://www.youtube.com/watch?v=aqz-KE-bpKQ" },
            new DigitalSignageItem { Order = 0, MediaType = DigitalSignageMediaType.Image, Attachment = new AttachmentTB { FullUrl = "http://media.test/menu.svg" } },
            new DigitalSignageItem { Order = 1, MediaType = DigitalSignageMediaType.Video, VideoUrl = "http://media.test/promo.webm" },
            new DigitalSignageItem { Order = 3, MediaType = DigitalSignageMediaType.Image, Attachment = new AttachmentTB() }); // nothing to show

        page.WaitForAssertion(() => Assert.Contains("url('http://media.test/menu.svg')", page.Markup), Wait);
        page.WaitForAssertion(() => Assert.Equal("http://media.test/promo.webm", page.Find("video#signage-video").GetAttribute("src")), Wait);
        // The image itself makes no player call. Only the video's start is asked of JS, after two
        // destroy calls.
        page.WaitForAssertion(() => Assert.Equal(["signage.destroy()", "signage.destroy()", "signage.playVideo(signage-video,False)"], Calls()), Wait);

        // The video's end event advances to the embed, whose provider and id are parsed from the
        // watch URL.
        await page.Find("video").TriggerEventAsync("onended", EventArgs.Empty);
        page.WaitForAssertion(() => Assert.Equal("signage.playEmbed(signage-embed,youtube,aqz-KE-bpKQ)", Calls().Last()), Wait);
        Assert.NotNull(page.Find("#signage-embed"));

        // An embed raises no ended event here, so the handler is invoked directly. The playlist
        // then wraps to the first image, past the empty one.
        await page.InvokeAsync(page.Instance.OnVideoEnded);
        page.WaitForAssertion(() => Assert.Contains("url('http://media.test/menu.svg')", page.Markup), Wait);
    }

    [Fact]
    public async Task An_empty_playlist_shows_that_nothing_is_configured()
    {
        var page = await Play();

        page.WaitForAssertion(() => Assert.Contains("No content configured", page.Markup), Wait);
        // An empty playlist must not start any player.
        Assert.Empty(Calls());
    }
}
