/*
 * Requires a modifier group to have both a name and a title, and rejects a negative maximum
 * selection count.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using FluentValidation;
namespace Pos.Validation.ModifiersGroups
{
    public class Validator : GenericValidations<ModifiersGroupDTO>
    {
        private readonly ILanguageContainerService languageContainerService;
        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;
            RuleFor(x => x.Name).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.Title).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            // Zero passes this check, so a group with MaxToSelect of 0 is valid, while -1 fails
            // with "InvalidValue".
            RuleFor(x => x.MaxToSelect).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidValue"]);
        }
    }
}
