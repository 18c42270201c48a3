using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using FluentValidation;
using Xunit;
using V = Pos.Validation;

namespace Pos.Tests.Validation;

public class ValidatorTests
{
    /// <summary>
    /// Messages are compared as text loaded from en-US.json, so that file must be copied to
    /// Resources/Languages under the test output.
    /// </summary>
    static readonly ILanguageContainerService Lang =
        new LanguageContainer(Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "en-US.json"));

    static AddressBase Address() => new() { Address = "1 Main St", City = "Springfield", State = "IL", ZipCode = "62701" };
    static ContactBase Contact() => new() { Email = "shop@example.com", PhoneNumber = "5550100" };

    // One valid model per form.
    static CustomerDTO Customer() => new() { Person = new() { FirstName = "Ann", LastName = "Lee" }, Contact = Contact() };
    static LocationDTO Location() => new() { Name = "Main", Address = Address(), Contact = Contact(), TimeZoneId = "UTC", TaxPercent = 7 };
    static BusinessDTO Business() => new() { Name = "Shop", Address = Address(), Contact = Contact() };
    /// <summary>
    /// UserName is an email address because the GEN2 set rejects "ann" as an invalid field.
    /// </summary>
    static RegisterDTO Register() => new() { Id = "u1", Code = "123456", UserName = "ann@example.com", Password = "pw", PasswordConfirm = "pw" };
    static ProductDTO Product(ProductType type = ProductType.Regular) =>
        new() { Upc = "0001", Name = "Tea", UnitCost = 1, UnitPrice = 2, Category = new CategoryDTO { Name = "Drinks" }, ProductType = type };
    /// <summary>
    /// Only EmployeeId is required; the cash counts default to 0, which passes, while negative
    /// counts fail.
    /// </summary>
    static ShiftEmployeeDTO Shift() => new() { EmployeeId = "e1", Dollars = 5, DrawerAmt = 5 };
    static PrinterTB Printer() => new() { Name = "Receipt", PrinterPath = "printer-1", PaperWidth = 80, PaperHeight = 200 };
    /// <summary>
    /// Both gateway sections are filled, so the same model is valid for either gateway type.
    /// </summary>
    static PaymentGatewaySettingsDTO Gateway(PaymentGatewayType type) => new()
    {
        GatewayType = type,
        CardPointe = new() { ApiUrl = "a", Username = "u", Password = "p", MID = "m", IframeUrl = "i" },
        DataCap = new() { PayApi_Url = "a", PayApi_PublicKey = "k", IframeUrl = "i", MID = "m" }
    };


    /// <summary>
    /// Each access builds a new validator, so no state carries from one case to the next.
    /// </summary>
    static IValidator Login => new V.Authentication.LoginValidator(Lang);
    static IValidator SignUp => new V.Authentication.SignUpValidator(Lang);

    // validator, model, rule sets ("" = default rules), failing "Property:MessageKey" in order.
    public static TheoryData<IValidator, object, string, string> Cases => new()
    {
        // Valid models pass.
        { new V.Customer.Validator(Lang), Customer(), "", "" },
        { new V.Locations.Validator(Lang), Location(), "", "" },
        { new V.Business.Validator(Lang), Business(), "", "" },
        { SignUp, Register(), "GEN1,GEN2,GEN3,GEN4", "" },
        { Login, new LoginDTO { UserName = "ann", Password = "pw" }, "OPT1", "" },
        { new V.Products.Validator(Lang), Product(ProductType.Menu), "", "" },
        { new V.ShiftEmployee.Validator(Lang), Shift(), "", "" },
        { new V.PrinterSettings.Validator(Lang), Printer(), "", "" },
        { new V.PaymentGatewaySettings.Validator(Lang), Gateway(PaymentGatewayType.CardPointe), "", "" },
        { new V.PaymentGatewaySettings.Validator(Lang), Gateway(PaymentGatewayType.DataCap), "", "" },

        // Required fields: an empty form names every required field.
        { new V.Categories.Validator(Lang), new CategoryDTO(), "", "Name:RequiredField" },
        { new V.Customer.Validator(Lang), new CustomerDTO(), "", "Person.FirstName:RequiredField,Person.LastName:RequiredField,Contact.Email:RequiredField,Contact.PhoneNumber:RequiredField" },
        { new V.DeliveryPerson.Validator(Lang), new PersonBase(), "", "FirstName:RequiredField" },
        { new V.DeviceSettings.Validator(Lang), new StationSettingsTB(), "", "DeviceId:RequiredField,Name:RequiredField" },
        { new V.EventNotificationSettings.Validator(Lang), new EventNotificationSettingsDTO(), "", "ApiUserName:RequiredField,ApiPsw:RequiredField,ApiUrl:RequiredField" },
        { new V.EventNotificationSettings.Validator(Lang), new EventNotificationSettingsDTO { ApiUserName = "u", ApiPsw = "", ApiUrl = "" }, "", "" },
        { new V.Locations.Validator(Lang), new LocationDTO(), "", "Name:RequiredField,Address.Address:RequiredField,Address.City:RequiredField,Address.State:RequiredField,Address.ZipCode:RequiredField,Contact.PhoneNumber:RequiredField,Contact.Email:RequiredField,TimeZoneId:RequiredField" },
        { new V.Business.Validator(Lang), new BusinessDTO(), "", "Name:RequiredField,Address.Address:RequiredField,Address.City:RequiredField,Address.State:RequiredField,Address.ZipCode:RequiredField,Contact.PhoneNumber:RequiredField,Contact.Email:RequiredField" },
        { new V.Menus.Validator(Lang), new MenuDTO(), "", "Name:RequiredField,SubProducts:RequiredField" },
        { new V.Modifiers.Validator(Lang), new ModifierDTO(), "", "Name:RequiredField" },
        { new V.ModifiersGroups.Validator(Lang), new ModifiersGroupDTO(), "", "Name:RequiredField,Title:RequiredField" },
        { new V.PosTerminalSettings.Validator(Lang), new PosTerminalSettingsTB(), "", "HSN:RequiredField,ApiKey:RequiredField" },
        { new V.PrinterSettings.Validator(Lang), new PrinterTB(), "", "Name:RequiredField,PrinterPath:RequiredField,PaperWidth:RequiredField,PaperHeight:RequiredField" },
        { new V.Products.Validator(Lang), new ProductDTO(), "", "Upc:RequiredField,Name:RequiredField,Category:RequiredField" },
        { new V.ShiftEmployee.Validator(Lang), new ShiftEmployeeDTO(), "", "EmployeeId:RequiredField" },

        // Formats and ranges.
        { new V.Customer.Validator(Lang), With(Customer(), m => m.Contact.Email = "ann.example.com"), "", "Contact.Email:InvalidField" },
        { new V.Locations.Validator(Lang), With(Location(), m => { m.Contact.Email = "shop@"; m.TaxPercent = -1; }), "", "Contact.Email:InvalidField,TaxPercent:RequiredField" },
        { new V.Business.Validator(Lang), With(Business(), m => m.Contact.Email = "shop"), "", "Contact.Email:InvalidField" },
        { new V.ModifiersGroups.Validator(Lang), new ModifiersGroupDTO { Name = "Sauce", Title = "Pick", MaxToSelect = -1 }, "", "MaxToSelect:InvalidValue" },
        { new V.Products.Validator(Lang), With(Product(), m => { m.UnitCost = -1; m.UnitPrice = -0.01m; }), "", "UnitCost:InvalidValue,UnitPrice:InvalidValue" },
        { new V.ShiftEmployee.Validator(Lang), With(Shift(), m => { m.Pennies = -1; m.Hundreds = -1; m.EBT = -1; }), "", "Pennies:InvalidField,Hundreds:InvalidField,EBT:InvalidField" },
        { new V.PrinterSettings.Validator(Lang), With(Printer(), m => m.PaperHeight = 0), "", "PaperHeight:RequiredField" },

        // Conditional rules: the menu/combo limit and the fields of the chosen gateway only.
        { new V.Products.Validator(Lang), With(Product(ProductType.Combo), m => m.MaxSubProducts = -1), "", "MaxSubProducts:InvalidValue" },
        { new V.Products.Validator(Lang), With(Product(ProductType.Regular), m => m.MaxSubProducts = -1), "", "" },
        { new V.PaymentGatewaySettings.Validator(Lang), With(Gateway(PaymentGatewayType.CardPointe), m => m.DataCap = new()), "", "" },
        { new V.PaymentGatewaySettings.Validator(Lang), new PaymentGatewaySettingsDTO { GatewayType = PaymentGatewayType.CardPointe }, "", "CardPointe.ApiUrl:RequiredField,CardPointe.Username:RequiredField,CardPointe.Password:RequiredField,CardPointe.MID:RequiredField,CardPointe.IframeUrl:RequiredField" },
        { new V.PaymentGatewaySettings.Validator(Lang), new PaymentGatewaySettingsDTO { GatewayType = PaymentGatewayType.DataCap }, "", "DataCap.PayApi_Url:RequiredField,DataCap.PayApi_PublicKey:RequiredField,DataCap.IframeUrl:RequiredField,DataCap.MID:RequiredField" },

        // Rule sets: the form picks which rules run; the default set holds none.
        { Login, new LoginDTO(), "", "" },
        { Login, new LoginDTO(), "OPT1", "UserName:RequiredField,Password:RequiredField" },
        { Login, new LoginDTO(), "OPT2", "UserName:RequiredField" },
        { SignUp, new RegisterDTO(), "", "" },
        { SignUp, With(Register(), m => m.PasswordConfirm = "other"), "GEN1", "PasswordConfirm:PasswordNotMatch" },
        { SignUp, With(Register(), m => m.UserName = "ann"), "GEN2", "UserName:InvalidField" },
        { SignUp, new RegisterDTO(), "GEN3", "Id:RequiredField,Code:RequiredField,Password:RequiredField,PasswordConfirm:RequiredField" },
        { SignUp, new RegisterDTO(), "GEN4", "Id:RequiredField,Code:RequiredField,UserName:RequiredField" },
    };

    /// <summary>
    /// Mutates the given model and returns that same instance, so a valid base model can be broken
    /// in one place.
    /// </summary>
    static T With<T>(T model, Action<T> change) { change(model); return model; }

    /// <summary>
    /// The expected list is in the validator's rule order. The message key depends on the
    /// validator: a negative product cost gives InvalidValue, a negative shift count gives
    /// InvalidField, and a tax of -1 or a paper height of 0 gives RequiredField. Conditional rules
    /// only run where they apply. A Regular product passes with MaxSubProducts -1, and a CardPointe
    /// model passes with an empty DataCap. Event notification settings need only ApiUserName once
    /// it is set. An empty login or sign-up form passes the default set, because its rules all live
    /// in named sets.
    /// </summary>
    [Theory]
    [MemberData(nameof(Cases))]
    public void Form_rules_name_the_faulty_fields_with_their_message(IValidator validator, object model, string ruleSets, string expected)
    {
        // RemoveEmptyEntries turns "" into zero sets, which selects the default rules.
        var sets = ruleSets.Split(',', StringSplitOptions.RemoveEmptyEntries);
        // In FluentValidation, naming rule sets runs only those sets; rules outside any set are
        // left out unless "default" is named too.
        var context = sets.Length == 0
            ? new ValidationContext<object>(model)
            : ValidationContext<object>.CreateWithOptions(model, o => o.IncludeRuleSets(sets));
        var keys = new[] { "RequiredField", "InvalidField", "InvalidValue", "PasswordNotMatch" };

        var result = validator.Validate(context);

        // Each message is mapped back to its key through the language file. Single throws if a
        // message matches no key or more than one.
        var failing = result.Errors.Select(e => $"{e.PropertyName}:{keys.Single(k => Lang.Keys[k] == e.ErrorMessage)}");
        Assert.Equal(expected, string.Join(",", failing));
    }
}
