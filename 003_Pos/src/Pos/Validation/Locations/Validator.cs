/*
 * Validates a location: a required name, full address and phone, an email that must look like an
 * address, a time zone that is present and a tax percentage that may not be negative. All rules
 * run on a default validation call. Address and Contact must be non-null, since the expressions
 * read through them.
 */
using AKSoftware.Localization.MultiLanguages;
using FluentValidation;
using DBModel;
using DBModel.Models;
namespace Pos.Validation.Locations
{
    public class Validator : GenericValidations<LocationDTO>
    {
        private readonly ILanguageContainerService languageContainerService;

        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;

        RuleFor(x => x.Name)
        .NotEmpty()
        .WithMessage(languageContainerService.Keys["RequiredField"]);


            RuleFor(x => x.Address.Address)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            RuleFor(x => x.Address.City)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            RuleFor(x => x.Address.State)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            RuleFor(x => x.Address.ZipCode)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            RuleFor(x => x.Contact.PhoneNumber)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            RuleFor(x => x.Contact.Email)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"])

            .EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible)
            .WithMessage(languageContainerService.Keys["InvalidField"]);

            // NotNull still accepts an empty TimeZoneId string; only a missing value fails.
            RuleFor(x => x.TimeZoneId)
            .NotNull()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            // The bound is inclusive, so a TaxPercent of 0 passes and -1 fails with the
            // RequiredField text.
            RuleFor(x => x.TaxPercent)
            .GreaterThanOrEqualTo(0)
            .WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
