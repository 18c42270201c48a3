/*
 * Requires the API user name, password and URL of the notification settings, using two different
 * kinds of check.
 */
using AKSoftware.Localization.MultiLanguages;
using FluentValidation;
using DBModel;
namespace Pos.Validation.EventNotificationSettings
{
    public class Validator : GenericValidations<EventNotificationSettingsDTO>
    {
        private readonly ILanguageContainerService languageContainerService;

        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;

            RuleFor(x => x.ApiUserName)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            // ApiPsw and ApiUrl use NotNull, which fails only on null, so an empty string ""
            // passes here, while the same value for ApiUserName fails NotEmpty.
            RuleFor(x => x.ApiPsw)
            .NotNull()
            .WithMessage(languageContainerService.Keys["RequiredField"]);

            RuleFor(x => x.ApiUrl)
            .NotNull()
            .WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
