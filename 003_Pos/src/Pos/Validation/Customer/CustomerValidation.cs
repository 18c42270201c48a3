/*
 * Checks a customer's first and last name, email and phone number, all as unnamed rules that run
 * on a default validation call.
 */
using AKSoftware.Localization.MultiLanguages;
using FluentValidation;
using DBModel;

namespace Pos.Validation.Customer
{
    public class Validator : GenericValidations<CustomerDTO>
    {
        private readonly ILanguageContainerService languageContainerService;

        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;

            // Person and Contact are read through, so both must be non-null when the customer is
            // validated.
            RuleFor(x => x.Person.FirstName)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            RuleFor(x => x.Person.LastName)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            // An empty email fails NotEmpty with the RequiredField text, while text without an
            // inner @, such as "name.example", fails with the InvalidField text.
            RuleFor(x => x.Contact.Email)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"])
            .EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible)
            .WithMessage(languageContainerService.Keys["InvalidField"]);

            RuleFor(x => x.Contact.PhoneNumber)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
