/*
 * Requires a terminal's HSN and API key to be filled in. NotEmpty rejects null, empty and
 * whitespace-only text, so an ApiKey of "  " fails.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using FluentValidation;
namespace Pos.Validation.PosTerminalSettings
{
    public class Validator : GenericValidations<PosTerminalSettingsTB>
    {
        private readonly ILanguageContainerService languageContainerService;
        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;
            RuleFor(x => x.HSN).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.ApiKey).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
