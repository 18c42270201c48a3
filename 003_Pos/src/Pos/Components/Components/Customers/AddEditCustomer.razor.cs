/*
 * Renders a MudBlazor form that creates or edits the customer DTO the parent passes in, and
 * reports the outcome through the OnSubmit callback. The render tree is built in code:
 * BuildRenderTree wraps everything in an EditForm bound to data, and nested fragment methods lay
 * out a validator, a card with two tabs of text fields, and Cancel and Save buttons. Each field
 * reads its starting value from data and writes edits straight back into it through a setter
 * lambda, so data is the shared state that SaveData later validates and sends to the customer
 * service.
 */
using AKSoftware.Localization.MultiLanguages;
using Blazored.FluentValidation;
using DBModel;
using DBModel.DTO;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using ShareServices.ClientServices;
using System.Linq.Expressions;
using Severity = MudBlazor.Severity;

namespace Pos.Components.Components
{
    public class AddEditCustomer : ComponentBase, IDisposable
    {
        /// <summary>
        /// Raised with the DTO returned by the service after a successful save, or with null when
        /// the user cancels; it is not raised when validation or the save fails, so the parent can
        /// tell cancel from success by checking for null.
        /// </summary>
        [Parameter]
        public EventCallback<CustomerDTO> OnSubmit { get; set; }

        #region Inject
        [Inject]
        IDialogService dialogService { set; get; }
        [Inject]
        IJSRuntime jsRuntime { set; get; }
        [Inject]
        NavigationManager navigationManager { set; get; }


        [Inject]
        private ILanguageContainerService languageContainerService { set; get; }

        [Inject]
        private ISnackbar snackbar { set; get; }

        [Inject]
        private IConfiguration config { set; get; }
        [Inject]
        private ICustomerService service { set; get; }
        #endregion

        /// <summary>
        /// The customer being edited, changed in place by the field setters. When null the
        /// component renders nothing, and Person, Contact and Address must be non-null because the
        /// field lambdas read through them while rendering.
        /// </summary>
        [Parameter]
        public CustomerDTO data { set; get; }

        /// <summary>
        /// Filled by the reference capture in RenderFormContent when the form first renders, so it
        /// is null until then; SaveData can only run from a form submit, by which point it has been
        /// captured.
        /// </summary>
        private FluentValidationValidator? _fluentValidation = null;

        protected override async Task OnInitializedAsync()
        {
           FetchData();
            base.OnInitialized();
        }
      
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
            }
        }

        /// <summary>
        /// Get Page Data. 
        /// </summary>
        /// <returns></returns>
        private async Task FetchData()
        {
            try
            {

             

            }
            finally
            {
                await InvokeAsync(StateHasChanged);
            }

        }
     
        

        /// <summary>
        /// Save Data
        /// </summary>
        /// <returns></returns>
        protected async Task SaveData()
        {
            try
            {
                // EditForm's OnSubmit does not validate by itself, so the FluentValidation rules
                // are run here by hand; a failed check shows a localized error and stops before
                // anything is sent to the service.
                var valiation = await _fluentValidation.ValidateAsync();
                if (!valiation)
                {
                    snackbar.Add(languageContainerService.Keys["ValidationFormError"], Severity.Error);
                    return;
                }

                // Sends the DTO as edited in the form, with every change the text boxes have
                // already written into data.
                var result = await service.SaveAsync(data);
                // Success is judged only by a non-null Data on the result; a null result or a
                // result without Data falls through to the error branch.
                if (result?.Data is not null)
                {
                    snackbar.Add(languageContainerService.Keys["DataSaveSuccessfully"], Severity.Success);
                    await OnSubmit.InvokeAsync(result.Data);
                }
                else
                {
                    // Prefers the service's own message; when the result is null or has no
                    // message, the localized generic save error is shown.
                    snackbar.Add(result?.Message ?? languageContainerService.Keys["DataSaveError"], Severity.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from validation, the service call or the parent's callback ends
                // here as a snackbar message, and OnSubmit is not raised again.
                snackbar.Add(ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Cancel edit
        /// </summary>
        /// <returns></returns>
        protected async Task Cancel()
        {
            // Passing null is how the parent learns the dialog was cancelled; nothing in data is
            // rolled back, so edits made in the fields stay on the object.
            await OnSubmit.InvokeAsync(null);
        }


        public void Dispose()
        {

        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Without a model the EditForm would have nothing to bind to, so the whole tree is
            // skipped until the parent supplies data.
            if (data is null)
                return;

            builder.OpenComponent<EditForm>(0);
            // Using OnSubmit rather than OnValidSubmit hands the choice of when to validate to
            // SaveData.
            builder.AddComponentParameter(1, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SaveData));
            builder.AddComponentParameter(2, "Model", data);
            builder.AddComponentParameter(3, "style", "height:100%!important");
            // The EditContext handed to the child content is ignored; every render returns the
            // same RenderFormContent fragment.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => (RenderFragment)RenderFormContent));
            builder.CloseComponent();
        }

        private void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FluentValidationValidator>(0);
            // Keeps a handle on the validator instance so SaveData can call ValidateAsync on it.
            builder.AddComponentReferenceCapture(1, value => _fluentValidation = (FluentValidationValidator)value);
            builder.CloseComponent();

            builder.OpenComponent<MudCard>(2);
            builder.AddComponentParameter(3, "Outlined", false);
            builder.AddComponentParameter(4, "Elevation", 0);
            builder.AddComponentParameter(5, "Style", "height:100%!important");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
        }

        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCardContent>(0);
            // The tabs go in the card body and the buttons in the card actions area below them.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderTabs);
            builder.CloseComponent();

            builder.OpenComponent<MudCardActions>(2);
            builder.AddComponentParameter(3, "Class", "pt-4 pl-4");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderActions);
            builder.CloseComponent();
        }

        private void RenderTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTabs>(0);
            builder.AddComponentParameter(1, "Elevation", 2);
            builder.AddComponentParameter(2, "Rounded", true);
            builder.AddComponentParameter(3, "ApplyEffectsToContainer", true);
            builder.AddComponentParameter(4, "PanelClass", "pa-2");
            // Two tab panels, one for personal details and one for account figures, each titled by
            // a localized key.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(tabsBuilder =>
            {
                tabsBuilder.OpenComponent<MudTabPanel>(0);
                tabsBuilder.AddComponentParameter(1, "Text", languageContainerService.Keys["PersonalInfo"]);
                tabsBuilder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPersonalInfo);
                tabsBuilder.CloseComponent();

                tabsBuilder.OpenComponent<MudTabPanel>(3);
                tabsBuilder.AddComponentParameter(4, "Text", languageContainerService.Keys["OnAccountInfo"]);
                tabsBuilder.AddAttribute(5, "ChildContent", (RenderFragment)RenderAccountInfo);
                tabsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderPersonalInfo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Outlined", false);
            builder.AddComponentParameter(2, "Elevation", 0);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                // Each field takes md 6 of the 12-column grid, so on medium screens the five
                // fields sit two per row: FirstName and LastName, PhoneNumber and Email, then
                // BusinessName alone.
                cardBuilder.AddContent(0, GridContent(
                    Field(6, "FirstName", () => data.Person.FirstName, data.Person.FirstName, value => data.Person.FirstName = value),
                    Field(6, "LastName", () => data.Person.LastName, data.Person.LastName, value => data.Person.LastName = value),
                    Field(6, "PhoneNumber", () => data.Contact.PhoneNumber, data.Contact.PhoneNumber, value => data.Contact.PhoneNumber = value),
                    Field(6, "Email", () => data.Contact.Email, data.Contact.Email, value => data.Contact.Email = value),
                    Field(6, "BusinessName", () => data.BusinessName, data.BusinessName, value => data.BusinessName = value)));

                // Address at md 8 plus City at md 4 fill one 12-column row; State and ZipCode at
                // md 4 each share the next row.
                cardBuilder.AddContent(1, GridContent(
                    Field(8, "Address", () => data.Address.Address, data.Address.Address, value => data.Address.Address = value),
                    Field(4, "City", () => data.Address.City, data.Address.City, value => data.Address.City = value),
                    Field(4, "State", () => data.Address.State, data.Address.State, value => data.Address.State = value),
                    Field(4, "ZipCode", () => data.Address.ZipCode, data.Address.ZipCode, value => data.Address.ZipCode = value)));
            }));
            builder.CloseComponent();
        }

        private void RenderAccountInfo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Outlined", false);
            builder.AddComponentParameter(2, "Elevation", 0);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudCardHeader>(0);
                cardBuilder.AddAttribute(1, "CardHeaderContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenComponent<MudText>(0);
                    headerBuilder.AddComponentParameter(1, "Typo", Typo.h6);
                    headerBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();

                cardBuilder.AddContent(2, GridContent(
                    Field(4, "CreditAmount", () => data.CreditAmount, data.CreditAmount, value => data.CreditAmount = value),
                    Field(4, "DiscountPercent", () => data.DiscountPercent, data.DiscountPercent, value => data.DiscountPercent = value),
                    Field(4, "AmountDue", () => data.AmountDue, data.AmountDue, value => data.AmountDue = value, readOnly: true)));
            }));
            builder.CloseComponent();
        }

        private void RenderActions(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "text-align:right;");
            builder.AddAttribute(2, "class", "ml-auto");

            builder.OpenComponent<MudButton>(3);
            // A plain button rather than a submit, so clicking Cancel calls Cancel without
            // triggering the form's submit and validation.
            builder.AddComponentParameter(4, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(5, "Variant", Variant.Filled);
            builder.AddComponentParameter(6, "Color", Color.Error);
            builder.AddComponentParameter(7, "Size", Size.Large);
            builder.AddComponentParameter(8, "Class", "ma-1");
            builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, languageContainerService.Keys["Cancel"])));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(11);
            // Submit type makes the click go through the EditForm, which calls SaveData.
            builder.AddComponentParameter(12, "ButtonType", ButtonType.Submit);
            builder.AddComponentParameter(13, "Variant", Variant.Filled);
            builder.AddComponentParameter(14, "Color", Color.Primary);
            builder.AddComponentParameter(15, "Size", Size.Large);
            builder.AddComponentParameter(16, "Class", "ma-1");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, languageContainerService.Keys["Save"])));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Card content holding a grid of fields.
        /// </summary>
        private RenderFragment GridContent(params RenderFragment[] items) => builder =>
        {
            builder.OpenComponent<MudCardContent>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<MudGrid>(0);
                contentBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    // Adds the given fragments to the grid in the order passed, so the argument
                    // order at the call site sets the layout order.
                    foreach (var item in items)
                        gridBuilder.AddContent(0, item);
                }));
                contentBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Grid item with a bound text box.
        /// </summary>
        private RenderFragment Field<T>(int md, string labelKey, Expression<Func<T>> field, T value, Action<T> setValue, bool readOnly = false) => builder =>
        {
            // xs 12 gives every field the full width on small screens, while md sets its column
            // share on medium and wider screens, for example md 4 gives a third of a row.
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", md);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<Textboxctr<T>>(0);
                // A read-only field is both disabled and marked read-only.
                if (readOnly)
                {
                    itemBuilder.AddComponentParameter(1, "Disabled", true);
                    itemBuilder.AddComponentParameter(2, "ReadOnly", true);
                }
                // The expression tells the text box which model member it edits, which is what
                // ties its validation messages to that member.
                itemBuilder.AddComponentParameter(3, "For", field);
                itemBuilder.AddComponentParameter(4, "Label", languageContainerService.Keys[labelKey]);
                // The value is the one read when this fragment was built, so it reflects data as
                // it stood at the last render.
                itemBuilder.AddComponentParameter(5, "Value", value);
                // Edits go back into data through the setter, created against this component so a
                // change triggers its re-render.
                itemBuilder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<T>(this, setValue));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

    }
}
