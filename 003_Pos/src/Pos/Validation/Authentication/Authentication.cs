/*
 * Declares the login and sign-up FluentValidation rules, grouped into named rule sets so that a
 * caller can check only the fields one screen uses. A rule inside a RuleSet runs only when that
 * set is requested by name, and neither class here declares a rule outside a set. Each message is
 * looked up in the language container while the constructor runs, so a validator built before a
 * language switch keeps the earlier text.
 */
using AKSoftware.Localization.MultiLanguages;
using FluentValidation;
using DBModel.DTO;
namespace Pos.Validation.Authentication
{
    /// <summary>
    /// Validator for the <see cref="LoginDTO"/> model.
    /// </summary>
    public class LoginValidator : GenericValidations<LoginDTO>
    {
        private readonly ILanguageContainerService languageContainerService;

        public LoginValidator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;
            // Validation of the username and password.
            RuleSet("OPT1", () =>
            {
                // For strings, NotEmpty also rejects whitespace, so "  " fails just like "".
                RuleFor(x => x.UserName)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);

                RuleFor(x => x.Password)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);
            });
            // Validation of the username only.
            RuleSet("OPT2", () =>
            {
                RuleFor(x => x.UserName)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);
            });
        }
    }
    /// <summary>
    /// Validator for the <see cref="RegisterDTO"/> model.
    /// </summary>
    public class SignUpValidator : GenericValidations<RegisterDTO>
    {
        private readonly ILanguageContainerService languageContainerService;

        public SignUpValidator(ILanguageContainerService languageContainerService)
        {
            this.languageContainerService = languageContainerService;
            // Validation for Passwords create.
            RuleSet("GEN1", () =>
            {
                RuleFor(x => x.Password)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);

                // Equal compares with the Password value of the same object at validation time, so
                // "abc" against "abd" fails with the PasswordNotMatch text.
                RuleFor(x => x.PasswordConfirm)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"])
                .Equal(x => x.Password)
                .WithMessage(languageContainerService.Keys["PasswordNotMatch"]);
            });
            // Validation of the Email(User name).
            RuleSet("GEN2", () =>
            {
                // AspNetCoreCompatible mode only asks for a single @ that is neither first nor
                // last, so "a@b" passes while "ab@" and "@b" fail; nothing further about the
                // address is checked.
                RuleFor(x => x.UserName)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"])
                .EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible)
                .WithMessage(languageContainerService.Keys["InvalidField"]);
            });
            // Validation for Passwords changes.
            RuleSet("GEN3", () =>
            {
                // GEN3 adds Id and Code to the password pair; if Id is not a string, NotEmpty also
                // rejects its type's default value, such as 0.
                RuleFor(x => x.Id)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);

                RuleFor(x => x.Code)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);

                RuleFor(x => x.Password)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);

                RuleFor(x => x.PasswordConfirm)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"])
                .Equal(x => x.Password)
                .WithMessage(languageContainerService.Keys["PasswordNotMatch"]);


            });
            // Validation for Recover changes.
            RuleSet("GEN4", () =>
            {
                // GEN4 checks Id, Code and UserName with no password rule, and UserName here gets
                // only NotEmpty, not the email format check of GEN2.
                RuleFor(x => x.Id)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);

                RuleFor(x => x.Code)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);

                RuleFor(x => x.UserName)
                .NotEmpty()
                .WithMessage(languageContainerService.Keys["RequiredField"]);


            });
        }

    }
}
