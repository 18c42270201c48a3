/*
 * Validates a delivery person through the PersonBase model and requires only FirstName; every
 * other field of PersonBase is left unchecked here.
 */
using DBModel.Models;
using AKSoftware.Localization.MultiLanguages;
using FluentValidation;
namespace Pos.Validation.DeliveryPerson
{
    public class Validator : GenericValidations<PersonBase>
    {
        private readonly ILanguageContainerService languageContainerService;

        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;
            RuleFor(x => x.FirstName)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
