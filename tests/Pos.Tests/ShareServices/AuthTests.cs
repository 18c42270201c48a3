using System.Net;
using System.Security.Claims;
using System.Text;
using ShareServices.Helper;
using Xunit;

namespace Pos.Tests.ShareServicesTests;

public class AuthTests
{
    /// <summary>
    /// The header is fixed, the payload is base64url (no padding, '-' and '_'), and the signature
    /// segment is a placeholder. Parsing succeeds without it being checked.
    /// </summary>
    private static string Jwt(string claimsJson) =>
        "eyJhbGciOiJIUzI1NiJ9." + Convert.ToBase64String(Encoding.UTF8.GetBytes(claimsJson)).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".sig";

    [Theory]
    [InlineData(HttpStatusCode.OK, "http://pos.test/")]
    [InlineData(HttpStatusCode.Unauthorized, "http://pos.test/login")]
    public async Task Requests_carry_the_token_and_device_headers_and_a_401_goes_to_login(HttpStatusCode status, string page)
    {
        var storage = BrowserStorage.Service();
        await storage.SetItemAsync("authToken", "tok-1");
        // The device id and secret are static on Helper, so the values set here are shared with
        // any other test in the process.
        ShareLibrary.Helper.DeviceId = "dev-1";
        ShareLibrary.Helper.DeviceSecret = "secret-1";
        var navigation = new TestNavigation();
        var server = new ServerStandIn(status, new { Result = true });
        var handler = new AuthMessageHandler(navigation, storage) { InnerHandler = server };

        await new HttpClient(handler) { BaseAddress = new Uri("http://server.test/") }.GetAsync("api/Category/GetAllAsync");

        var request = server.Received.Single().Request;
        // The handler sends the scheme in lower case, so the full header text is "bearer tok-1".
        Assert.Equal("bearer tok-1", request.Headers.Authorization!.ToString());
        Assert.Equal("dev-1", request.Headers.GetValues("X-Device-Id").Single());
        Assert.Equal("secret-1", request.Headers.GetValues("X-Device-Secret").Single());
        // A 401 sends navigation to the login page; a 200 leaves it at the base address.
        Assert.Equal(page, navigation.Uri);
    }

    [Theory]
    [InlineData("u")]    // three lengths in a row: the unpadded payload needs "==", "=" and no padding
    [InlineData("us")]
    [InlineData("use")]
    [InlineData("~~~")]  // its payload has base64url's own characters
    public void JwtParser_turns_each_payload_key_into_a_claim(string user)
    {
        var claims = JwtParser.ParseClaimsFromJwt(Jwt($"{{\"{ClaimTypes.NameIdentifier}\":\"{user}\",\"exp\":1700000000}}")).ToList();

        Assert.Equal(user, claims.Single(c => c.Type == ClaimTypes.NameIdentifier).Value);
        // The numeric exp value becomes a claim holding its digits as text.
        Assert.Equal("1700000000", claims.Single(c => c.Type == "exp").Value);
    }

    [Fact]
    public async Task AuthStateProvider_is_anonymous_without_a_token_and_signed_in_with_one()
    {
        var storage = BrowserStorage.Service();
        var http = new HttpClient();
        var provider = new AuthStateProvider(http, storage);

        // With no stored token the user is anonymous.
        Assert.False((await provider.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);

        var token = Jwt($"{{\"{ClaimTypes.NameIdentifier}\":\"user-7\"}}");
        await storage.SetItemAsync("authToken", token);
        var user = (await provider.GetAuthenticationStateAsync()).User;

        Assert.True(user.Identity!.IsAuthenticated);
        Assert.Equal("user-7", user.FindFirstValue(ClaimTypes.NameIdentifier));
        // Reading the state also sets the default Authorization header on the HttpClient the
        // provider was given.
        Assert.Equal($"bearer {token}", http.DefaultRequestHeaders.Authorization!.ToString());
    }
}
