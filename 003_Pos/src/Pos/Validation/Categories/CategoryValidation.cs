/*
 * Requires a category's Name. This single rule is outside any rule set, so every default
 * validation runs it, and a name of only whitespace fails as well.
 */
using AKSoftware.Localization.MultiLanguages;
using FluentValidation;
using DBModel;
namespace Pos.Validation.Categories
{
    public class Validator : GenericValidations<CategoryDTO>
    {
        private readonly ILanguageContainerService languageContainerService;

        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;
            RuleFor(x => x.Name)
            .NotEmpty()
            .WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
