// Stands in for Blazored.FluentValidation.FluentValidationValidator: placed inside an EditForm, it runs the model's
// FluentValidation validator (IValidator<TModel> from the service provider) into the form's EditContext.
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation
{
    public class FluentValidationValidator : ComponentBase, IDisposable
    {
        [CascadingParameter] private EditContext? CurrentEditContext { get; set; }
        [Inject] private IServiceProvider ServiceProvider { get; set; } = default!;

        private EditContext? editContext;
        private ValidationMessageStore? messages;
        private IValidator? validator;
        private Action<ValidationStrategy<object>>? validateOptions;
        private Task pendingValidation = Task.CompletedTask;

        protected override void OnParametersSet()
        {
            if (CurrentEditContext is null)
                throw new InvalidOperationException($"{nameof(FluentValidationValidator)} requires a cascading parameter of type {nameof(EditContext)}: place it inside an EditForm.");
            if (CurrentEditContext == editContext)
                return;

            // The EditForm makes a new EditContext when its Model changes.
            Detach();
            editContext = CurrentEditContext;
            messages = new ValidationMessageStore(editContext);
            // This stub looks up the validator only in the service provider, and with none
            // registered every validation passes with no messages. Blazored.FluentValidation also
            // accepts a Validator parameter and otherwise scans assemblies for a validator unless
            // DisableAssemblyScanning is set.
            validator = ServiceProvider.GetService(typeof(IValidator<>).MakeGenericType(editContext.Model.GetType())) as IValidator;
            editContext.OnValidationRequested += OnValidationRequested;
            editContext.OnFieldChanged += OnFieldChanged;
        }

        /// <summary>Validates the whole model (with the given rule-set options) and tells whether it is valid.</summary>
        public async Task<bool> ValidateAsync(Action<ValidationStrategy<object>>? options = null)
        {
            if (CurrentEditContext is null)
                throw new InvalidOperationException($"{nameof(FluentValidationValidator)} requires a cascading parameter of type {nameof(EditContext)}: place it inside an EditForm.");
            validateOptions = options;
            try
            {
                CurrentEditContext.Validate();
                await pendingValidation;
                return !CurrentEditContext.GetValidationMessages().Any();
            }
            finally
            {
                validateOptions = null;
            }
        }

        private void OnValidationRequested(object? sender, ValidationRequestedEventArgs e)
        {
            pendingValidation = ValidateModelAsync(validateOptions);
        }

        private async Task ValidateModelAsync(Action<ValidationStrategy<object>>? options)
        {
            var context = editContext!;
            var result = await RunValidatorAsync(context.Model, options);
            messages!.Clear();
            foreach (var error in result?.Errors ?? [])
                messages.Add(ToFieldIdentifier(context.Model, error.PropertyName), error.ErrorMessage);
            context.NotifyValidationStateChanged();
        }

        private async void OnFieldChanged(object? sender, FieldChangedEventArgs e)
        {
            var context = editContext!;
            // This stub validates the whole model on each field change and keeps only the changed
            // field's errors; Blazored.FluentValidation validates just the changed property of the
            // field's own model.
            var result = await RunValidatorAsync(context.Model, null);
            messages!.Clear(e.FieldIdentifier);
            foreach (var error in result?.Errors ?? [])
            {
                if (ToFieldIdentifier(context.Model, error.PropertyName).Equals(e.FieldIdentifier))
                    messages.Add(e.FieldIdentifier, error.ErrorMessage);
            }
            context.NotifyValidationStateChanged();
        }

        private async Task<ValidationResult?> RunValidatorAsync(object model, Action<ValidationStrategy<object>>? options)
        {
            if (validator is null)
                return null;
            var context = options is null
                ? new ValidationContext<object>(model)
                : ValidationContext<object>.CreateWithOptions(model, options);
            return await validator.ValidateAsync(context);
        }

        // "Person.FirstName" on the model -> the field FirstName of model.Person, as the form's inputs name it.
        private static FieldIdentifier ToFieldIdentifier(object model, string propertyPath)
        {
            var owner = model;
            var parts = propertyPath.Split('.');
            for (var i = 0; i < parts.Length - 1; i++)
            {
                var property = owner.GetType().GetProperty(parts[i]);
                var value = property?.GetValue(owner);
                if (value is null)
                    return new FieldIdentifier(model, propertyPath);
                owner = value;
            }
            return new FieldIdentifier(owner, parts[^1]);
        }

        private void Detach()
        {
            if (editContext is null)
                return;
            editContext.OnValidationRequested -= OnValidationRequested;
            editContext.OnFieldChanged -= OnFieldChanged;
            messages!.Clear();
            editContext.NotifyValidationStateChanged();
            editContext = null;
        }

        public void Dispose() => Detach();
    }
}
