/*
 * Requires a menu to have a non-blank name and a sub-product collection, with messages looked up
 * in the localized key table.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using FluentValidation;
namespace Pos.Validation.Menus
{
    public class Validator : GenericValidations<MenuDTO>
    {
        private readonly ILanguageContainerService languageContainerService;
        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;

            RuleFor(x => x.Name).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            // NotNull lets an empty collection through, so a menu with zero sub-products is valid;
            // only a missing collection fails.
            RuleFor(x => x.SubProducts).NotNull().WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
