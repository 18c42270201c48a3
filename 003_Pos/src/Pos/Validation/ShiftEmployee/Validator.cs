/*
 * Checks a shift's cash count for an employee. Every coin and bill count, the drawer amount and
 * the debit, credit and EBT totals must be zero or more, and an employee must be set.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using FluentValidation;
namespace Pos.Validation.ShiftEmployee
{
    public class Validator : GenericValidations<ShiftEmployeeDTO>
    {
        private readonly ILanguageContainerService languageContainerService;
        public Validator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;
            // Each message string, here "InvalidField", is read from the language keys once while
            // the constructor runs. The stored text is whatever Keys returned at that moment, so a
            // later change to the keys does not update it. Zero is accepted, so a count left at 0
            // passes, while -1 fails.
            RuleFor(x => x.Pennies).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Nickels).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Dimes).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Quarters).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.HalfDollars).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Dollars).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Fives).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Tens).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Twenties).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Fifties).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Hundreds).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.DrawerAmt).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Debit).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.Credit).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);
            RuleFor(x => x.EBT).GreaterThanOrEqualTo(0).WithMessage(languageContainerService.Keys["InvalidField"]);

            // NotEmpty rejects null and also the default value of the property's type. An id left
            // at its default therefore fails with "RequiredField".
            RuleFor(x => x.EmployeeId).NotEmpty().WithMessage(languageContainerService.Keys["RequiredField"]);
        }
    }
}
