/*
 * Renders a MudBlazor dialog with a form for editing the first and last name of the PersonBase
 * passed in as a parameter. The render tree is built by hand. BuildRenderTree wraps BuildForm in
 * the dialog, and BuildForm wraps BuildFormContent in an EditForm bound to data. BuildFormContent
 * then nests a FluentValidation validator, the fields from BuildNameFields and the buttons from
 * BuildActions. The text fields write straight into data, so the caller's object is edited in
 * place. Submitting runs SaveData, which validates and closes the dialog with data as the Ok
 * result, while Cancel closes it as cancelled.
 */
using System.Linq.Expressions;
using AKSoftware.Localization.MultiLanguages;
using Blazored.FluentValidation;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;

namespace Pos.Components.Components
{
    public class DeliveryPersonDialog : ComponentBase, IDisposable
    {
        /// <summary>
        /// Set by the reference capture in BuildFormContent on each render; SaveData dereferences
        /// it, so it holds a value only after the form has rendered.
        /// </summary>
        private FluentValidationValidator? _fluentValidation;

        /// <summary>
        /// Supplied by the dialog host when this component is opened as a dialog; SaveData and
        /// Cancel close the dialog through it.
        /// </summary>
        [CascadingParameter]
        MudBlazor.IMudDialogInstance? MudDialog { get; set; }

        [Inject]
        private IDialogService dialogService { get; set; } = default!;

        [Inject]
        private IJSRuntime jsRuntime { get; set; } = default!;

        [Inject]
        private NavigationManager navigationManager { get; set; } = default!;

        [Inject]
        private ILanguageContainerService languageContainerService { get; set; } = default!;

        [Inject]
        private ISnackbar snackbar { get; set; } = default!;

        [Inject]
        private IConfiguration config { get; set; } = default!;

        /// <summary>
        /// Edited in place by the text fields; defaults to a new instance, and if the caller passes
        /// null the dialog renders no form.
        /// </summary>
        [Parameter]
        public PersonBase data { get; set; } = new PersonBase();

        protected override async Task OnInitializedAsync()
        {
            fetchData();
            base.OnInitialized();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
        }

        /// <summary>
        /// The finally block queues a re-render through InvokeAsync, which runs StateHasChanged on
        /// the component's dispatcher.
        /// </summary>
        async Task fetchData()
        {
            try
            { }
            finally
            {
                await InvokeAsync(StateHasChanged);
            }
        }

        protected async Task SaveData()
        {
            try
            {
                // ValidateAsync runs the FluentValidation rules against the EditForm's model; on
                // success the same data instance the caller passed, now carrying the typed edits,
                // is returned as the Ok result.
                if (await _fluentValidation!.ValidateAsync())
                {
                    MudDialog?.Close(DialogResult.Ok(data));


                }
                else
                {
                    // Validation failed, so the dialog stays open and only a localized error
                    // message is shown.
                    snackbar.Add(languageContainerService.Keys["ValidationFormError"], Severity.Error);
                }
            }
            catch (Exception ex)
            {
            }

        }

        protected async Task Cancel()
        {
            // The null-forgiving operator assumes the component was opened as a dialog, so the
            // cascading instance is set.
            MudDialog!.Cancel();
        }

        public void Dispose()
        {


        }

        /// <summary>
        /// Each sequence number is fixed to one call site so the renderer's diff can match frames
        /// between renders; the numbers must stay unique and in increasing order within each
        /// builder, but gaps between them are harmless.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                // With data null, the dialog opens with empty content and no form.
                if (data != null)
                {
                    content.OpenComponent<MudContainer>(2);
                    content.AddComponentParameter(3, "Style", "overflow-y: auto!important;margin:0px!important;max-width:100%!important;");
                    content.AddAttribute(4, "ChildContent", (RenderFragment)BuildForm);
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(5);
            // OnSubmit rather than OnValidSubmit, so SaveData runs on every submit and performs
            // validation itself.
            builder.AddComponentParameter(6, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SaveData));
            builder.AddComponentParameter(7, "Model", data);
            builder.AddComponentParameter(8, "style", "height:100%!important");
            // The EditContext argument is ignored; the fragment always renders BuildFormContent.
            builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FluentValidationValidator>(10);
            // The capture runs on each render and replaces _fluentValidation with the current
            // validator instance.
            builder.AddComponentReferenceCapture(11, value => _fluentValidation = (FluentValidationValidator)value);
            builder.CloseComponent();

            builder.OpenComponent<MudCard>(13);
            builder.AddComponentParameter(14, "Outlined", false);
            builder.AddComponentParameter(15, "Elevation", 0);
            builder.AddComponentParameter(16, "Style", "height:100%!important");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardContent>(18);
                card.AddAttribute(19, "ChildContent", (RenderFragment)(cardContent =>
                {
                    cardContent.OpenComponent<MudCard>(20);
                    cardContent.AddComponentParameter(21, "Outlined", false);
                    cardContent.AddComponentParameter(22, "Elevation", 0);
                    cardContent.AddAttribute(23, "ChildContent", (RenderFragment)(innerCard =>
                    {
                        innerCard.OpenComponent<MudCardContent>(24);
                        innerCard.AddAttribute(25, "ChildContent", (RenderFragment)BuildNameFields);
                        innerCard.CloseComponent();
                    }));
                    cardContent.CloseComponent();
                }));
                card.CloseComponent();

                // The actions sit inside the card and therefore inside the EditForm, which lets
                // the submit button trigger the form's OnSubmit.
                card.OpenComponent<MudCardActions>(48);
                card.AddComponentParameter(49, "Class", "pt-4 pl-4");
                card.AddAttribute(50, "ChildContent", (RenderFragment)BuildActions);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildNameFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(26);
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(28);
                grid.AddComponentParameter(29, "xs", 12);
                grid.AddComponentParameter(30, "md", 6);
                grid.AddAttribute(31, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<Textboxctr<string>>(32);
                    // The For expression tells the field which model property to show validation
                    // messages for, while Value and ValueChanged give two-way binding; both point
                    // at the same property.
                    item.AddComponentParameter(33, "For", (Expression<Func<string>>)(() => data.FirstName));
                    item.AddComponentParameter(34, "Label", languageContainerService.Keys["FirstName"]);
                    item.AddComponentParameter(35, "Value", data.FirstName);
                    // Created with this as receiver, so this component re-renders after the value
                    // is assigned.
                    item.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => data.FirstName = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(38);
                grid.AddComponentParameter(39, "xs", 12);
                grid.AddComponentParameter(40, "md", 6);
                grid.AddAttribute(41, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<Textboxctr<string>>(42);
                    // Same binding pattern as the first-name field, applied to LastName.
                    item.AddComponentParameter(43, "For", (Expression<Func<string>>)(() => data.LastName));
                    item.AddComponentParameter(44, "Label", languageContainerService.Keys["LastName"]);
                    item.AddComponentParameter(45, "Value", data.LastName);
                    item.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => data.LastName = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildActions(RenderTreeBuilder builder)
        {
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "style", "text-align:right;");
            builder.AddAttribute(53, "class", "ml-auto");

            builder.OpenComponent<MudButton>(54);
            // A plain button type keeps Cancel from submitting the form, so cancelling skips
            // validation and leaves the edits unreturned.
            builder.AddComponentParameter(55, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(56, "Variant", Variant.Filled);
            builder.AddComponentParameter(57, "Color", Color.Error);
            builder.AddComponentParameter(58, "Size", Size.Large);
            builder.AddComponentParameter(59, "Class", "ma-1");
            builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(61, "ChildContent", (RenderFragment)(button => button.AddContent(62, languageContainerService.Keys["Cancel"])));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(64);
            // This button has no OnClick; as a submit button it raises the EditForm's OnSubmit,
            // which runs SaveData.
            builder.AddComponentParameter(65, "ButtonType", ButtonType.Submit);
            builder.AddComponentParameter(66, "Variant", Variant.Filled);
            builder.AddComponentParameter(67, "Color", Color.Primary);
            builder.AddComponentParameter(68, "Size", Size.Large);
            builder.AddComponentParameter(69, "Class", "ma-1");
            builder.AddAttribute(70, "ChildContent", (RenderFragment)(button => button.AddContent(71, languageContainerService.Keys["Accept"])));
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
