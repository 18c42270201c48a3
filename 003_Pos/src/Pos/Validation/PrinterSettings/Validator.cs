/*
 * Requires a printer to have a name, a path and positive paper dimensions.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using FluentValidation;
namespace Pos.Validation.PrinterSettings
{
    public class Validator : GenericValidations<PrinterTB>
    {
        private readonly ILanguageContainerService languageContainerService;
        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;
            RuleFor(x => x.Name).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.PrinterPath).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            // GreaterThan(0) rejects zero as well as negative values, so a width of 0 fails. Both
            // dimension checks report the "RequiredField" message.
            RuleFor(x => x.PaperWidth).GreaterThan(0).WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.PaperHeight).GreaterThan(0).WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
