using FluentValidation;

namespace Pos.Validation
{
    /// <summary>
    /// Base class of the app's validators: a FluentValidation validator whose rules the derived class declares.
    /// </summary>
    public abstract class GenericValidations<T> : AbstractValidator<T>
    {
    }
}
