/*
 * Shows a MudBlazor dialog that asks the user for a four-digit code. The dialog generates the code
 * itself and sends it through the authentication service, and it closes with an Ok(true) result
 * only when the entered code matches. On initialization FetchData calls OnReSendCode, which draws
 * the code, stores it in secureCode and requests delivery; the ReSend button repeats this and
 * replaces the stored code. The render tree is built by hand: BuildForm wraps an EditForm over
 * model, BuildFormBody captures the FluentValidation validator that OnSubmit calls, and
 * BuildCodeGrid binds a Radzen numeric code input to model.Code.
 */
using Blazored.FluentValidation;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using FluentValidation.Results;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Helper;
using ShareServices.ClientServices;
using static ShareServices.ClientServices.IAuthenticationService;
using Microsoft.Extensions.Configuration;
using AKSoftware.Localization.MultiLanguages;
using ShareLibrary;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text.Json;
using Pos.Services;

namespace Pos.Components.Components
{
    public class TwoFAAuthenticationDialog : ComponentBase, IDisposable
    {
        /// <summary>
        /// Set by the reference capture in BuildFormBody during rendering, so OnSubmit can use it
        /// only after the form has rendered.
        /// </summary>
        private FluentValidationValidator _fluentValidation;
        [Inject] IDialogService dialogService { get; set; }
        [Inject] IJSRuntime jsRuntime { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] ILanguageContainerService languageContainerService { get; set; }
        [Inject] ISnackbar snackbar { get; set; }
        [Inject] IConfiguration config { get; set; }
      
        /// <summary>
        /// Supplied by the MudBlazor dialog host; Close and Cancel on it end the dialog and pass
        /// the result to the caller that opened it.
        /// </summary>
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; }
       
        [Inject] public IAuthenticationService authenticationService {  get; set; } 
        /// <summary>
        /// OnReSendCode reads UserName and Id from this; if it is null, the exception there is
        /// swallowed and no code is requested.
        /// </summary>
        [Parameter] public UserDTO userData { get; set; }
        /// <summary>
        /// Code holds the digits typed into the security code input, while OnReSendCode fills
        /// UserName and Id.
        /// </summary>
        private RegisterDTO model { get; set; } = new RegisterDTO();
        /// <summary>
        /// The code last generated by OnReSendCode; OnSubmit accepts only an exact string match, so
        /// leading zeros count, e.g. "0042".
        /// </summary>
        public string secureCode { get; set; }
        /// <summary>
        /// Counts wrong submissions and is never reset, so misses against an earlier code still
        /// count after a resend.
        /// </summary>
        private int failedAttempts;
        protected override async Task OnInitializedAsync()
        {
            await FetchData();
            await base.OnInitializedAsync();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }
        /// <summary>
        /// Sends the first code when the dialog opens; the empty catch keeps any failure from
        /// breaking initialization, and the finally re-renders the dialog in every case.
        /// </summary>
        private async Task FetchData()
        {
            try
            {
                try
                {
                   await OnReSendCode();
                }
                catch
                {
                }
            }
            finally
            {
                await InvokeAsync(StateHasChanged);
            }

        }
        /// <summary>
        /// Generates a fresh code, asks the authentication service to deliver it for the current
        /// user and reports the outcome in a snackbar; both the first send and the ReSend button
        /// use it.
        /// </summary>
        public async Task OnReSendCode()
        {
            try
            {
                // The upper bound of GetInt32 is exclusive, giving 0 to 9999, and D4 pads the
                // value to four digits, e.g. 42 becomes "0042" to fill the four-box input. The new
                // value replaces the old one even if sending fails afterwards.
                secureCode = RandomNumberGenerator.GetInt32(0, 10000).ToString("D4");
                model.UserName = userData.UserName;
                model.Id= userData.Id.ToString();
                // The request is a new RegisterDTO rather than model, so the generated code is
                // never written into the form's Code field.
                var authResponseDto = await authenticationService.RequestTwoFactorAuthCode(new RegisterDTO {Code = secureCode, Id=model.Id, UserName = model.UserName });
                // When the response is null or Result is not true, the error text is looked up in
                // the language keys by the response Message, or by a fixed fallback key when there
                // is no message.
                if (authResponseDto?.Result == true)
                {
                    snackbar.Add("Code has been sent successfully", Severity.Success);
                    // On success the Id comes from the response's UserId, replacing the value
                    // copied from userData.
                    model.Id= authResponseDto.UserId;
                }
                else
                    snackbar.Add(languageContainerService.Keys[authResponseDto?.Message??"Code could not be sent"], Severity.Error);
            }
            catch 
            {
             
            }
            finally
            {
                // Runs after success, failure or exception, clearing anything already typed so the
                // next entry starts empty.
                model.Code = null;
              
            }

        }
        /// <summary>
        /// Both the Submit button and the EditForm's OnValidSubmit call this. Only the rules in the
        /// GEN2 rule set run, and a matching code closes the dialog with Ok(true).
        /// </summary>
        public async Task OnSubmit()
        { 
            var result = await _fluentValidation.ValidateAsync(options =>
                options.IncludeRuleSets("GEN2"));
            // A validation failure does not count toward the attempt limit and shows no
            // invalid-code snackbar.
            if (result)
            {
                if (model.Code == secureCode)
                {
                    MudDialog.Close(DialogResult.Ok(true));
                }
                else
                {
                    snackbar.Add("Invalid Authentication Code", Severity.Error);
                    // Four digits are soon guessed: the third wrong code ends the dialog.
                    if (++failedAttempts >= 3)
                        MudDialog.Cancel();
                }
            }
            // Clears the entry after every submission, valid or not, so the user must retype the
            // digits after a miss.
            model.Code = null;
        }



        /// <summary>
        /// Ends the dialog with a canceled result, the same outcome as the third wrong code.
        /// </summary>
        private async Task OnCancel()
        {
            MudDialog.Cancel();
        }
        public void Dispose()
        { 
        }

        /// <summary>
        /// MudDialog's two slots each receive a RenderFragment that calls one of the builder
        /// methods below.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildDialogContent);
            builder.AddAttribute(2, "DialogActions", (RenderFragment)BuildDialogActions);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "Style", "overflow-y: auto!important;margin:0px!important;max-width:100%!important;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudCard>(0);
                container.AddComponentParameter(1, "Outlined", false);
                container.AddComponentParameter(2, "Elevation", 0);
                container.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardContent>(0);
                    card.AddAttribute(1, "ChildContent", (RenderFragment)BuildForm);
                    card.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "id", "loginform");
            builder.AddComponentParameter(2, "class", "kt-form");
            // The callback is created with this as receiver, so the component re-renders after
            // OnSubmit completes.
            builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSubmit));
            builder.AddComponentParameter(4, "Model", model);
            // The EditContext argument is ignored; every render returns BuildFormBody.
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormBody));
            builder.CloseComponent();
        }

        private void BuildFormBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FluentValidationValidator>(0);
            // Stores the validator instance so OnSubmit can run it with a chosen rule set.
            builder.AddComponentReferenceCapture(1, value => _fluentValidation = (FluentValidationValidator)value);
            builder.CloseComponent();

            builder.OpenComponent<MudCard>(2);
            builder.AddComponentParameter(3, "Class", "py-0 pb-2");
            builder.AddComponentParameter(4, "Outlined", false);
            builder.AddComponentParameter(5, "Elevation", 0);
            builder.AddComponentParameter(6, "Square", true);
            builder.AddComponentParameter(7, "Style", "height:100%!important;border-radius:unset;");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardContent>(0);
                card.AddComponentParameter(1, "Class", "pa-0 px-2");
                card.AddComponentParameter(2, "Style", "align-content:center!important;");
                card.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudGrid>(0);
                    content.AddAttribute(1, "ChildContent", (RenderFragment)BuildCodeGrid);
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildCodeGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "Style", "text-align:center!important;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(0);
                item.AddComponentParameter(1, "Align", Align.Center);
                item.AddAttribute(2, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(0, "We have sent you an authentication code. Please enter the 4 digits code:")));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(4);
            builder.AddComponentParameter(5, "xs", 12);
            builder.AddComponentParameter(6, "Class", "pt-2");
            builder.AddComponentParameter(7, "Style", "text-align:center!important;");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
            {
                // Numeric type with Count 4 limits entry to four digit boxes, the same length as
                // secureCode.
                item.OpenComponent<Radzen.Blazor.RadzenSecurityCode>(0);
                item.AddComponentParameter(1, "Type", Radzen.SecurityCodeType.Numeric);
                item.AddComponentParameter(2, "Count", 4);
                item.AddComponentParameter(3, "Gap", "0.5rem");
                // Value, ValueChanged and ValueExpression together form a two-way binding: typed
                // digits are written to model.Code, and the expression lets the EditForm tie
                // validation to that field.
                item.AddComponentParameter(4, "Value", model.Code);
                item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => model.Code = value));
                item.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => model.Code));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "text-align:right;");
            builder.AddAttribute(2, "class", "ml-auto");

            // Each of the three buttons comes from the same helper using sequence numbers 0 to 7,
            // so each call sits in its own region to keep the buttons distinct when renders are
            // diffed.
            builder.OpenRegion(3);
            BuildActionButton(builder, MudBlazor.Color.Error, OnCancel, "Cancel");
            builder.CloseRegion();

            builder.OpenRegion(4);
            BuildActionButton(builder, MudBlazor.Color.Success, OnReSendCode, "ReSend");
            builder.CloseRegion();

            builder.OpenRegion(5);
            BuildActionButton(builder, MudBlazor.Color.Dark, OnSubmit, "Submit");
            builder.CloseRegion();

            builder.CloseElement();
        }

        private void BuildActionButton(RenderTreeBuilder builder, MudBlazor.Color color, Func<Task> onClick, string textKey)
        {
            builder.OpenComponent<MudButton>(0);
            // Button type keeps a click from submitting the EditForm, so the handler runs only
            // through OnClick.
            builder.AddComponentParameter(1, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(2, "Variant", Variant.Filled);
            builder.AddComponentParameter(3, "Color", color);
            builder.AddComponentParameter(4, "Size", MudBlazor.Size.Large);
            builder.AddComponentParameter(5, "Class", "ma-1");
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            // textKey is a language key, not display text; the visible label is looked up in
            // languageContainerService.Keys.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, languageContainerService.Keys[textKey])));
            builder.CloseComponent();
        }

    }
}
