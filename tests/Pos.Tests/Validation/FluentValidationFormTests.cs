using System.Linq.Expressions;
using AKSoftware.Localization.MultiLanguages;
using Blazored.FluentValidation;
using Bunit;
using DBModel;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Pos.Tests.Validation;

// The printer form as AddEdit builds it: an EditForm holding the FluentValidationValidator, joined to the printer validator.
public class FluentValidationFormTests : BunitContext
{
    [Fact]
    public void Submit_shows_the_required_message_and_a_valid_printer_submits()
    {
        Services.AddSingleton(ValidatorTests.Lang);
        Services.AddTransient<IValidator<PrinterTB>, Pos.Validation.PrinterSettings.Validator>();
        var model = new PrinterTB { Name = "", PrinterPath = "printer-1", PaperWidth = 80, PaperHeight = 200 };
        var submitted = 0;

        var form = Render<EditForm>(p => p
            .Add(f => f.Model, model)
            .Add(f => f.OnValidSubmit, () => submitted++)
            .Add(f => f.ChildContent, (EditContext _) => builder =>
            {
                builder.OpenComponent<FluentValidationValidator>(0);
                builder.CloseComponent();
                builder.OpenComponent<ValidationMessage<string>>(1);
                builder.AddAttribute(2, "For", (Expression<Func<string>>)(() => model.Name));
                builder.CloseComponent();
            }));

        form.Find("form").Submit();
        Assert.Equal(0, submitted);
        Assert.Equal(ValidatorTests.Lang.Keys["RequiredField"], form.Find(".validation-message").TextContent);

        model.Name = "Receipt";
        form.Find("form").Submit();
        Assert.Equal(1, submitted);
        Assert.Empty(form.FindAll(".validation-message"));
    }
}
