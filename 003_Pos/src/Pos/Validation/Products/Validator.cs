/*
 * Checks a product before saving. The UPC and name must be filled in, cost and price may not be
 * negative, and a category must be attached. Menu and combo products also get a check on their
 * sub-product limit.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.Enums;
using FluentValidation;
namespace Pos.Validation.Products
{
    public class Validator : GenericValidations<ProductDTO>
    {
        private readonly ILanguageContainerService languageContainerService;
        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;

            RuleFor(x => x.Upc).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.Name).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
            RuleFor(x => x.UnitCost).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidValue"]);
            RuleFor(x => x.UnitPrice).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidValue"]);
            RuleFor(x => x.Category).NotNull().WithMessage(languageContainerService.Keys["RequiredField"]);
            // MenuRules applies only to the Menu and Combo types. For any other type, a negative
            // MaxSubProducts is not checked here. For the two types it does cover, a limit of 0 is
            // accepted.
            When(x => x.ProductType == ProductType.Menu || x.ProductType == ProductType.Combo, MenuRules);
        }
        private void MenuRules()
        {
            RuleFor(x => x.MaxSubProducts).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidValue"]);
        }
    }
}
