/*
 * A kiosk page that takes a 10-digit phone number on an on-screen numpad. It looks the number up
 * as a customer and stores either that customer or a guest on the shared shopping cart. It then
 * moves through a confirmation dialog and a one-time-code validation dialog before going to
 * payment method selection. The integer dialogStep decides what BuildRenderTree emits: 0 is the
 * keypad, 1 is PhoneNumberConfirm and 2 is PhoneNumberValidation, and the event callbacks from
 * those children move it forward or back to 0. rawPhone is the only typed input: the numpad
 * handlers change it, and the render tree reads it for the digit boxes and the Accept button's
 * enabled state. The cart lives in IShoppingCartLocalService, which other kiosk steps share, and
 * OnAccept replaces it with the result of UpdateShoppingCartAsync.
 */
using Blazored.FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using ShareServices.ClientServices;

using AKSoftware.Localization.MultiLanguages;

using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;

using MudBlazor;
using Pos.Services;

using static ShareLibrary.Helper;

using Microsoft.Extensions.Configuration;

namespace Pos.Components.Pages.KIOSK {
    [Layout(typeof(Layout.KIOSK.MainLayout))]
    [Route("/kiosk/phonenumber")]
    public class PhoneNumber : ComponentBase, IDisposable {
        #region Inyección
        [Inject] private IDialogService dialogService { get; set; } = null!;
        [Inject] IJSRuntime jsRuntime { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private ILanguageContainerService languageContainerService { get; set; } = null!;
        [Inject] private ISnackbar snackbar { get; set; } = null!;
        [Inject] private IConfiguration config { get; set; } = null!;
        [Inject] private IShoppingCartLocalService shoppingService { get; set; } = null!;
        [Inject] private ICustomerService customerService { get; set; } = null!;
        [Inject] private IEventNotificationSettingsService eventNotificationSettingsService { get; set; } = null!;
        #endregion

        private FluentValidationValidator _fluentValidation = null!;
        /// <summary>
        /// Holds only the digits typed or prefilled, with no separators; the dashes between groups
        /// are drawn by the render tree. AddDigit keeps typed input to at most 10 characters.
        /// </summary>
        private string rawPhone = "";
        /// <summary>
        /// 0 shows the keypad, 1 the confirmation child and 2 the validation child. Any other value
        /// also falls to the keypad branch of BuildRenderTree.
        /// </summary>
        private int dialogStep { get; set; }
        /// <summary>
        /// FetchData contains no await before its final InvokeAsync, so rawPhone is already
        /// prefilled from the cart by the time initialization goes on.
        /// </summary>
        protected override async Task OnInitializedAsync() {
            FetchData();
            base.OnInitialized();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender) {

        }
        private async Task FetchData() {
            try {               
                // Reuses a phone number already on the cart's delivery contact, for example when
                // the shopper returns to this page after the validation dialog.
                if (!string.IsNullOrEmpty(shoppingService.myShoppingCart.Order.DeliveryContact?.PhoneNumber)) {
                    // A stored number shorter than 10 characters is ignored and the keypad starts
                    // empty; for example, "555123" leaves rawPhone as "". A longer one is kept as
                    // is, and the digit boxes then show only its first 10 characters.
                    rawPhone = shoppingService.myShoppingCart.Order.DeliveryContact.PhoneNumber.Length >= 10 ? shoppingService.myShoppingCart.Order.DeliveryContact.PhoneNumber : rawPhone;
                }
            }
            catch (Exception) {               
            }
            finally {
                // Requests a re-render so the prefilled digits and the enabled Accept button
                // appear.
                await InvokeAsync(StateHasChanged);
            }

        }
        public void Dispose() {
            
        }

        protected async Task OnAccept() {
            try {
                // The Accept button is already disabled below 10 digits, so this guard mainly
                // covers an empty or whitespace value reaching here.
                if(string.IsNullOrEmpty(rawPhone) || string.IsNullOrWhiteSpace(rawPhone)) {
                    snackbar.Add(languageContainerService.Keys["InvalidPhoneNumberMsg"], MudBlazor.Severity.Error);
                    return;
                }
                var apiResponse = await customerService.GetByPhoneNumberAsync(rawPhone);
                // A found customer replaces the delivery person, contact, customer object and
                // customer id on the order, so later steps see the stored customer data.
                if(apiResponse.Result && apiResponse.Data != null) {
                    shoppingService.myShoppingCart.Order.DeliveryPerson = apiResponse.Data.Person;
                    shoppingService.myShoppingCart.Order.DeliveryContact = apiResponse.Data.Contact;
                    shoppingService.myShoppingCart.Order.Customer = apiResponse.Data;
                    shoppingService.myShoppingCart.Order.CustomerId = apiResponse.Data.Id;                    
                }
                else {                    
                    // With no match, the order becomes a guest order: the person is named "Guest",
                    // the contact is a fresh object, and the customer link and id are cleared.
                    shoppingService.myShoppingCart.Order.DeliveryPerson = new() { FirstName = "Guest" };
                    shoppingService.myShoppingCart.Order.DeliveryContact = new();
                    shoppingService.myShoppingCart.Order.Customer = null!;
                    shoppingService.myShoppingCart.Order.CustomerId = default;
                }
                // Runs after either branch, so the contact always carries the number just entered;
                // for a found customer this overwrites the contact's stored number with the typed
                // one.
                shoppingService.myShoppingCart.Order.DeliveryContact.PhoneNumber = rawPhone;                
                // Persists the cart and swaps the local reference for the returned cart, so the
                // dialogs read the saved state.
                shoppingService.myShoppingCart = await shoppingService.UpdateShoppingCartAsync(shoppingService.myShoppingCart);
                // Reached only when the lookup and the save both finish without an exception;
                // otherwise the catch leaves dialogStep unchanged and the keypad stays visible.
                dialogStep = 1;
            }
            catch { }
            
        }
        private async Task OnKeepShopping() {
            navigationManager.NavigateTo($"./kiosk/step2", false, false);
        }
        /// <summary>
        /// Target of the Back button. Calling NavigateTo with forceLoad false and replace false
        /// navigates within the app and adds a history entry.
        /// </summary>
        protected async Task OnBack() {
            navigationManager.NavigateTo($"./kiosk/step4", false, false);
        }

        /// <summary>
        /// Caps typed input at 10 digits; once rawPhone has 10 characters, further key presses do
        /// nothing.
        /// </summary>
        private void AddDigit(string digit) {
            if (rawPhone.Length < 10)
                rawPhone += digit;
        }
        /// <summary>
        /// Removes the last digit, so "55512" becomes "5551". On an empty value it does nothing.
        /// </summary>
        private void Backspace() {
            if (rawPhone.Length > 0)
                rawPhone = rawPhone.Substring(0, rawPhone.Length - 1);
        }
        private void ClearAll() {
            rawPhone = "";
        }

        /// <summary>
        /// Receives the confirmation child's answer. On true, it stores the result of OtpGenerator
        /// on the cart and sends a CONFIRMATION notification carrying the delivery person, the
        /// contact and the code. Only a successful send advances to step 2. A failed result, an
        /// exception or a false answer all end at step 0, and the error cases also show a snackbar.
        /// </summary>
        protected async Task OnConfirmationEvent(bool result) {            
            if (result) {
                // The code is written to the cart before sending, so it stays on the cart even
                // when the send fails.
                shoppingService.myShoppingCart.OtpCode = OtpGenerator();
                try {
                    var confirmationCode = new ConfirmationCodeDTO {
                        Person = shoppingService.myShoppingCart.Order.DeliveryPerson,
                        Contact = shoppingService.myShoppingCart.Order.DeliveryContact,
                        OtpCode = shoppingService.myShoppingCart.OtpCode,
                    };
                    var parameters = new EventNotificationParameters {
                        EventNotificationType = EventNotificationType.CONFIRMATION,
                        confirmationCode = confirmationCode
                    };

                    var summary = await eventNotificationSettingsService.SendEventNotificationAsync(parameters);
                    // Increments from 1 to 2, showing the validation child, and returns early so
                    // the reset at the end is skipped.
                    if (summary.Result) {
                        dialogStep++;
                        return;
                    }else {
                        snackbar.Add("Error: " + summary?.Message, MudBlazor.Severity.Error);
                    }                
                }
                catch (Exception ex) {
                    // Shows the inner exception's message when there is one, because it is usually
                    // more specific than the outer message.
                    snackbar.Add("Error: " + (ex.InnerException?.Message ?? ex.Message), MudBlazor.Severity.Error);
                }
            }
            dialogStep = 0;
        }

        /// <summary>
        /// A true result from the validation child moves on to payment method selection. Otherwise
        /// the keypad returns with rawPhone still holding the number, so the shopper can correct
        /// it.
        /// </summary>
        protected async Task OnValidateEvent(bool result) {
            if (result) {
                navigationManager.NavigateTo($"./kiosk/paymentmethod", false, false);
                return;
            }
            dialogStep = 0;
        }

        /// <summary>
        /// Builds the markup by hand. Each sequence number is a fixed constant for its place in the
        /// code, which lets Blazor's diff match frames between renders. The foreach reuses 33 to 36
        /// for every key, the same way a loop in Razor markup would.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            switch (dialogStep) {
                case 1:
                    builder.OpenComponent<PhoneNumberConfirm>(0);
                    // Reads the number OnAccept wrote to the contact, which is set before
                    // dialogStep becomes 1.
                    builder.AddComponentParameter(1, "PhoneNumber", shoppingService.myShoppingCart.Order.DeliveryContact.PhoneNumber);
                    builder.AddComponentParameter(2, "OnConfirmationEvent", EventCallback.Factory.Create<bool>(this, OnConfirmationEvent));
                    builder.CloseComponent();
                    break;
                case 2:
                    builder.OpenComponent<PhoneNumberValidation>(3);
                    builder.AddComponentParameter(4, "PhoneNumber", shoppingService.myShoppingCart.Order.DeliveryContact.PhoneNumber);
                    // Passes the generated code to the validation child so it can compare the code
                    // the shopper enters.
                    builder.AddComponentParameter(5, "ValidationCode", shoppingService.myShoppingCart.OtpCode);
                    builder.AddComponentParameter(6, "OnValidateEvent", EventCallback.Factory.Create<bool>(this, OnValidateEvent));
                    builder.CloseComponent();
                    break;
                default:
                    builder.OpenElement(7, "div");
                    builder.AddAttribute(8, "class", "d-flex flex-column align-center justify-center relative px-4 kiosk-bleed");
                    builder.AddAttribute(9, "style", "flex: 1 1 auto; min-height: 0; width: 100%; background-color: #F9FAFB;");
                    builder.AddMarkupContent(10,
                        "<div class=\"absolute\" style=\"top: -5%; right: -5%; width: 35vw; height: 35vw; border-radius: 50%; background: radial-gradient(circle, rgba(37, 99, 235, 0.05) 0%, transparent 70%); position: absolute; pointer-events: none;\"></div>" +
                        "<div class=\"absolute\" style=\"bottom: -5%; left: -5%; width: 25vw; height: 25vw; border-radius: 50%; background: radial-gradient(circle, rgba(37, 99, 235, 0.03) 0%, transparent 70%); position: absolute; pointer-events: none;\"></div>");

                    builder.OpenElement(11, "div");
                    builder.AddAttribute(12, "class", "d-flex flex-column align-center w-100 z-10");
                    builder.AddAttribute(13, "style", "max-width: 650px;");

                    // Title and subtitle
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "text-center mb-6 mb-md-10");
                    builder.OpenComponent<MudText>(16);
                    builder.AddComponentParameter(17, "Typo", Typo.h4);
                    builder.AddComponentParameter(18, "Style", "font-weight: 900; color: #111827; letter-spacing: -1.5px; line-height: 1.1; font-size: clamp(1.8rem, 5vw, 2.5rem);");
                    builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(0, languageContainerService.Keys["EnterPhoneNumber"])));
                    builder.CloseComponent();
                    builder.OpenComponent<MudText>(20);
                    builder.AddComponentParameter(21, "Style", "font-weight: 600; color: #64748b; margin-top: 12px; font-size: clamp(0.9rem, 2vw, 1.15rem);");
                    builder.AddAttribute(22, "ChildContent", (RenderFragment)(content => content.AddContent(0, languageContainerService.Keys["SendMsgPhoneNumber"])));
                    builder.CloseComponent();
                    builder.CloseElement();

                    // Digit display
                    builder.OpenElement(23, "div");
                    builder.AddAttribute(24, "class", "d-flex gap-2 gap-md-3 justify-center align-center mb-8 mb-md-4 w-100 kiosk-digits");
                    // Each region gives RenderDigitGroup its own sequence numbering, so the helper
                    // can start at 0 without clashing with the numbers used here.
                    builder.OpenRegion(25);
                    // Highlights the group where the most recent digit landed. With 5 digits only
                    // the second group is active, because 3 < 5 <= 6; with 0 digits no group is
                    // active.
                    RenderDigitGroup(builder, 0, 3, rawPhone.Length > 0 && rawPhone.Length <= 3);
                    builder.CloseRegion();
                    builder.AddMarkupContent(26, "<div style=\"font-weight: 900; color: #CBD5E1; font-size: 1.5rem;\">-</div>");
                    builder.OpenRegion(27);
                    RenderDigitGroup(builder, 3, 6, rawPhone.Length > 3 && rawPhone.Length <= 6);
                    builder.CloseRegion();
                    builder.AddMarkupContent(28, "<div style=\"font-weight: 900; color: #CBD5E1; font-size: 1.5rem;\">-</div>");
                    builder.OpenRegion(29);
                    // The last group holds four digits (positions 6 to 9) and is active for
                    // lengths 7 to 10.
                    RenderDigitGroup(builder, 6, 10, rawPhone.Length > 6);
                    builder.CloseRegion();
                    builder.CloseElement();

                    // Numpad
                    builder.OpenElement(30, "div");
                    builder.AddAttribute(31, "class", "w-100 d-grid gap-3 gap-md-2 mb-8 mb-md-8");
                    builder.AddAttribute(32, "style", "display: grid; grid-template-columns: repeat(3, 1fr);");
                    // Keys 1 to 9 fill the first three rows of the 3-column grid; Clear, 0 and
                    // Backspace make up the bottom row. Each lambda captures that iteration's own
                    // num, because a foreach variable is scoped per iteration.
                    foreach (var num in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" }) {
                        builder.OpenElement(33, "button");
                        builder.AddAttribute(34, "class", "numpad-key");
                        builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddDigit(num)));
                        builder.AddContent(36, num);
                        builder.CloseElement();
                    }
                    builder.OpenElement(37, "button");
                    builder.AddAttribute(38, "class", "numpad-key-action");
                    builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearAll));
                    builder.AddAttribute(40, "Style", "text-transform: uppercase;");
                    builder.AddContent(41, languageContainerService.Keys["Clear"]);
                    builder.CloseElement();
                    builder.OpenElement(42, "button");
                    builder.AddAttribute(43, "class", "numpad-key");
                    builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddDigit("0")));
                    builder.AddContent(45, "0");
                    builder.CloseElement();
                    builder.OpenElement(46, "button");
                    builder.AddAttribute(47, "class", "numpad-key-action");
                    builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Backspace));
                    builder.AddAttribute(49, "style", "background-color: #334155; color: white;");
                    builder.OpenComponent<MudIcon>(50);
                    builder.AddComponentParameter(51, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 3H7c-.69 0-1.23.35-1.59.88L0 12l5.41 8.11c.36.53.9.89 1.59.89h15c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-3 12.59L17.59 17 14 13.41 10.41 17 9 15.59 12.59 12 9 8.41 10.41 7 14 10.59 17.59 7 19 8.41 15.41 12 19 15.59z\"/>");
                    builder.AddComponentParameter(52, "Size", Size.Medium);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();

                    // Actions
                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "class", "d-flex flex-column flex-sm-row gap-4 w-100");
                    builder.OpenComponent<MudButton>(55);
                    builder.AddComponentParameter(56, "Variant", Variant.Outlined);
                    builder.AddComponentParameter(57, "Color", Color.Error);
                    builder.AddComponentParameter(58, "Class", "rounded-2xl flex-grow-1");
                    builder.AddComponentParameter(59, "Style", "border: 3px solid currentColor !important; height: 72px; font-weight: 900; font-size: 1.25rem; letter-spacing: 1px;text-transform: uppercase; background-color: white;");
                    builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnBack));
                    builder.AddAttribute(61, "ChildContent", (RenderFragment)(content => content.AddContent(0, languageContainerService.Keys["Back"])));
                    builder.CloseComponent();
                    builder.OpenComponent<MudButton>(62);
                    builder.AddComponentParameter(63, "Variant", Variant.Filled);
                    builder.AddComponentParameter(64, "Color", Color.Primary);
                    builder.AddComponentParameter(65, "DropShadow", false);
                    builder.AddComponentParameter(66, "Class", "rounded-2xl flex-grow-1 shadow-blue");
                    builder.AddComponentParameter(67, "Style", "height: 72px; font-weight: 900; font-size: 1.25rem; letter-spacing: 1px;text-transform: uppercase;");
                    // Keeps Accept disabled until exactly 10 digits have been entered, since
                    // AddDigit never adds beyond 10.
                    builder.AddComponentParameter(68, "Disabled", rawPhone.Length < 10);
                    builder.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAccept));
                    builder.AddAttribute(70, "ChildContent", (RenderFragment)(content => content.AddContent(0, languageContainerService.Keys["Accept"])));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.CloseElement();
                    builder.CloseElement();
                    break;
            }
            builder.AddMarkupContent(71, "<style>\r\n\r\n\r\n\r\n    /* Teclas del Numpad con profundidad */\r\n\r\n\r\n\r\n\r\n\r\n\r\n</style>");
        }

        /// <summary>
        /// Draws one bordered group of boxes for positions from up to to minus one, leaving boxes
        /// empty past the current length. For example, from 3 to 6 with rawPhone "55512" gives "1",
        /// "2" and an empty box. The border is blue when active is true and light grey otherwise.
        /// </summary>
        private void RenderDigitGroup(RenderTreeBuilder builder, int from, int to, bool active) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex gap-1 gap-md-2 pa-2 pa-md-4 rounded-2xl bg-white shadow-sm border-2");
            builder.AddAttribute(2, "style", "border-color: " + (active ? "#2563EB" : "#E2E8F0") + "; border-style: solid;");
            for (var position = from; position < to; position++) {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "digit-box");
                builder.AddContent(5, position < rawPhone.Length ? rawPhone[position].ToString() : "");
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
