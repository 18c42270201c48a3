/*
 * Requires a modifier to have a name that is not null, empty or whitespace, and reports the
 * localized "RequiredField" text when it is.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using FluentValidation;
namespace Pos.Validation.Modifiers
{
    public class Validator : GenericValidations<ModifierDTO>
    {
        private readonly ILanguageContainerService languageContainerService;
        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;
            RuleFor(x => x.Name).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
