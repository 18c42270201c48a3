/*
 * Requires a station's DeviceId and Name before its settings are accepted, both as rules outside
 * any rule set.
 */
using AKSoftware.Localization.MultiLanguages;
using FluentValidation;
using DBModel;

namespace Pos.Validation.DeviceSettings
{
    public class Validator: GenericValidations<StationSettingsTB> {
        private readonly ILanguageContainerService languageContainerService;

        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;

            // If DeviceId is not a string, NotEmpty also fails on its type's default value, such
            // as 0.
            RuleFor(x => x.DeviceId)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            RuleFor(x => x.Name)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
