using System.Net;
using System.Text.Json;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using ShareServices.ClientServices;
using Xunit;

namespace Pos.Tests.ShareServicesTests;

public class ClientServicesTests
{
    [Theory]
    [InlineData(HttpStatusCode.OK)]
    [InlineData(HttpStatusCode.InternalServerError)]
    public async Task Envelope_data_is_returned_on_success_the_search_model_unchanged_and_a_get_null_on_failure(HttpStatusCode status)
    {
        var id = Guid.NewGuid();
        var found = new CategoryDTO { Name = "Drinks" };
        var page = new GenericModel<CategoryDTO> { Ldata = new List<CategoryDTO> { found }, Total = 1 };
        var search = new GenericModel<CategoryDTO> { Filter = "dr" };

        // Search and get use separate servers, so Received below holds only the get request.
        var searched = await new CategoryService(new ServerStandIn(status, new { Result = true, Data = page }).Client()).SearchAsync(search);
        var server = new ServerStandIn(status, new { Result = true, Data = found });
        var got = await new CategoryService(server.Client()).GetAsync(id);

        // GetAsync sends the id as a query-string parameter.
        Assert.Equal($"http://server.test/api/Category/GetAsync?id={id}", server.Received.Single().Request.RequestUri!.ToString());
        if (status == HttpStatusCode.OK)
        {
            Assert.Equal("Drinks", Assert.Single(searched!.Ldata).Name);
            Assert.Equal("Drinks", got!.Name);
        }
        else
        {
            // On failure, SearchAsync returns the very instance it was given, not a copy, while
            // GetAsync returns null.
            Assert.Same(search, searched);
            Assert.Null(got);
        }
    }

    [Fact]
    public async Task Drawer_command_names_the_device_and_returns_the_hubs_error()
    {
        var device = new HardwareDeviceDTO { Id = Guid.NewGuid(), Name = "Hub drawer" };
        // The envelope's Result is false, yet its Data still carries the hub's error, which the
        // service returns.
        var server = new ServerStandIn(HttpStatusCode.OK, new { Result = false, Message = "not connected", Data = new { Success = false, Error = "The hardware hub is not connected." } });

        var response = await new HardwareCommandService(server.Client()).OpenDrawerAsync(device);

        var (request, body) = server.Received.Single();
        // The posted body is the JSON of a HardwareCommandDTO naming the device and the action.
        var sent = JsonSerializer.Deserialize<HardwareCommandDTO>(body)!;
        Assert.Equal(HttpMethod.Post, request.Method);
        Assert.Equal((device.Id, HardwareActionType.OpenDrawer), (sent.DeviceId!.Value, sent.Action));
        Assert.False(response!.Success);
        Assert.Equal("The hardware hub is not connected.", response.Error);
    }
}
