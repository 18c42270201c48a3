/*
 * Declares the FluentValidation rules for a business record: a required name, a full required
 * address, a required phone number and an email that must also look like an address. The rules sit
 * outside any rule set, so all of them run on a default validation call.
 */
using AKSoftware.Localization.MultiLanguages;
using FluentValidation;
using DBModel;

namespace Pos.Validation.Business
{
    public class Validator : GenericValidations<BusinessDTO>
    {
        private readonly ILanguageContainerService languageContainerService;

        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;

        RuleFor(x => x.Name)
        .NotEmpty()
        .WithMessage(languageContainerService.Keys["RequiredField"]);

        // These expressions read through Address and Contact, so both must be non-null before this
        // validator runs.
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
     }
}
}
