using AutoMapper;
using DBModel;
using DBModel.Enums;
using Xunit;

namespace Pos.Tests.ShareLibraryTests;

using ShareLibrary;

public class EnrollmentTests
{
    /// <summary>
    /// The second value is the parsed code, which is "" whenever parsing fails, null input
    /// included.
    /// </summary>
    [Theory]
    [InlineData("ab3-x9z", true, "AB3X9Z")]
    [InlineData(" oil-uz7\n", true, "011VZ7")] // Crockford look-alikes: O->0, I/L->1, U->V
    [InlineData("AB*3X9Z", true, "AB3X9Z")]   // other characters are dropped
    [InlineData("AB3X9", false, "")]          // no short prefixes
    [InlineData("AB3X9ZQ", false, "")]
    [InlineData(null, false, "")]
    public void Activation_code_is_normalised_and_must_be_six_characters(string? input, bool ok, string code)
    {
        Assert.Equal(ok, Enrollment.TryParseActivationCode(input, out var businessCode));
        Assert.Equal(code, businessCode);
    }

    [Fact]
    public void Generated_business_code_parses_back()
    {
        // Every generated code must survive its own parser unchanged.
        var code = Enrollment.GenerateBusinessCode();

        Assert.True(Enrollment.TryParseActivationCode(code, out var parsed));
        Assert.Equal(code, parsed);
    }

    [Theory]
    [InlineData("https://shop.example", false, true)]
    [InlineData("https://172.32.0.1", false, true)]   // public address
    [InlineData("http://shop.example", false, false)]
    [InlineData("shop.example", false, false)]
    [InlineData(" ", false, false)]
    [InlineData("https://localhost:5001", false, false)]
    [InlineData("https://app.localhost", false, false)]
    [InlineData("https://127.0.0.1", false, false)]
    [InlineData("https://10.1.2.3", false, false)]
    [InlineData("https://172.16.0.1", false, false)]
    [InlineData("https://192.168.1.5", false, false)]
    [InlineData("https://169.254.1.1", false, false)]
    [InlineData("https://192.168.1.5", true, true)]   // local allowed for debugging
    [InlineData("http://localhost", true, false)]     // still https only
    public void Public_url_must_be_absolute_https_and_not_local(string url, bool allowLocal, bool valid)
    {
        Assert.Equal(valid, Enrollment.IsValidPublicUrl(url, out var problem, allowLocal));
        // The problem text is empty exactly when the url is valid.
        Assert.Equal(valid, problem == "");
    }

    [Fact]
    public void Password_hash_matches_only_the_same_password_and_salt()
    {
        var salt = PasswordHelper.GenerateSalt();
        var hash = PasswordHelper.HashPassword("s3cret!", salt);

        Assert.Equal(hash, PasswordHelper.HashPassword("s3cret!", salt));
        Assert.NotEqual(hash, PasswordHelper.HashPassword("s3cret?", salt));
        // Each salt gives its own hash, even for the same password.
        Assert.NotEqual(hash, PasswordHelper.HashPassword("s3cret!", PasswordHelper.GenerateSalt()));
    }

    [Fact]
    public void Mapping_profile_copies_entities_to_dtos_and_back()
    {
        var mapper = new MapperConfiguration(cfg => cfg.AddProfile<MappingProfile>()).CreateMapper();
        var order = new OrderTB { OrderNumber = "42", TotalAmt = 9.5m, Items = [new OrderItemTB { Qty = 2, Product = new ProductTB { Name = "Pizza" } }] };

        var dto = mapper.Map<OrderDTO>(order);
        var back = mapper.Map<OrderTB>(dto);

        // Nested lines and their products are mapped too, not only the top-level fields.
        Assert.Equal("Pizza", dto.Items.Single().Product!.Name);
        Assert.Equal(("42", 9.5m, 2m), (back.OrderNumber, back.TotalAmt, back.Items.Single().Qty));
    }

    [Fact]
    public void Enum_values_in_declared_order_with_descriptions()
    {
        // Values come in declared order. Each one's description is used, which may differ from its
        // name.
        Assert.Equal(
            [(OrderSpecificationDateType.Today, "Today"), (OrderSpecificationDateType.Tomorrow, "Tomorrow"), (OrderSpecificationDateType.DayAfterTomorrow, "Day After Tomorrow")],
            EnumExtensions.GetValuesAndDescriptionsInDefinitionOrder<OrderSpecificationDateType>());
    }
}
