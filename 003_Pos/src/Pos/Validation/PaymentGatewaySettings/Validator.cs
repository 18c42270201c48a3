/*
 * Checks payment gateway settings according to the gateway type, so only the credential block for
 * the selected gateway is validated. The constructor sets up two conditional rule sets. Each
 * private method adds required-field rules for the nested settings object of one gateway. A
 * gateway type that matches neither branch gets no rules from this class.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.Enums;
using FluentValidation;
namespace Pos.Validation.PaymentGatewaySettings
{
    public class Validator : GenericValidations<PaymentGatewaySettingsDTO>
    {
        private readonly ILanguageContainerService languageContainerService;
        public Validator(ILanguageContainerService languageContainerService)
        {
            // The field must be set before the When calls below. When runs CardPointeRules and
            // DataCapRules at once, and those methods read the key table while they register their
            // rules.
            this.languageContainerService = languageContainerService;
            When(x => x.GatewayType == PaymentGatewayType.CardPointe, CardPointeRules);
            When(x => x.GatewayType == PaymentGatewayType.DataCap, DataCapRules);
        }
        private void CardPointeRules()
        {
            RuleFor(x => x.CardPointe.ApiUrl).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.CardPointe.Username).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.CardPointe.Password).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.CardPointe.MID).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.CardPointe.IframeUrl).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
        }
        private void DataCapRules()
        {
            RuleFor(x => x.DataCap.PayApi_Url).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.DataCap.PayApi_PublicKey).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.DataCap.IframeUrl).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.DataCap.MID).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
