/*
 * Runs the kiosk step where the customer chooses how to pay, drawing its markup by hand in
 * BuildRenderTree instead of from a template. While payHere is false it shows a greeting, two
 * payment cards and cancel or keep-shopping buttons. Once the customer picks paying at the kiosk,
 * it shows a PaymentLocal child instead. Paying at the counter fills in order defaults, puts the
 * order on hold, notifies staff, prints an order-number ticket and moves to the final step. Paying
 * here waits for PaymentLocal's callback; when the saved cart shows nothing due, it processes the
 * order, prints, notifies and moves on. Every handler reads and replaces the same
 * shoppingService.myShoppingCart, and deviceSettings loaded at start-up supplies the order's
 * LocationId.
 */
using AKSoftware.Localization.MultiLanguages;
using Blazored.FluentValidation;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Services;
using ShareServices.ClientServices;
using System.Net.Http.Json;


namespace Pos.Components.Pages.KIOSK
{
    /// <summary>
    /// The page answers at /kiosk/paymentmethod and is wrapped in the kiosk MainLayout rather than
    /// the default one.
    /// </summary>
    [Layout(typeof(Pos.Components.Layout.KIOSK.MainLayout))]
    [Route("/kiosk/paymentmethod")]
    public class PaymentMethod : ComponentBase, IDisposable
    {
        #region Members
        [Inject]
        IDialogService dialogService { get; set; } = null!;
        [Inject]
        IShoppingCartLocalService shoppingService { get; set; } = null!;
        FluentValidationValidator? _fluentValidation;
        [Inject]
        ICustomerService customerService { get; set; } = null!;
        [Inject]
        IOrderService orderService { get; set; } = null!;
        [Inject]
        IJSRuntime jsRuntime { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Chooses which of the two trees BuildRenderTree draws. PayRightHere sets it to true, and
        /// OnPaymentLocalConfirmationEvent sets it back to false after each confirmation.
        /// </summary>
        private bool payHere { get; set; } = false;
        [Inject]
        ILanguageContainerService languageContainerService { get; set; } = null!;
        [Inject]
        ISnackbar snackbar { get; set; } = null!;
        [Inject]
        private IPrintDocumentsService printDocumentsService { get; set; } = null!;
        [Inject]
        private ISignalRNotificationsService signalRNotificationsService { get; set; } = null!;
        [Inject]
        private IEventNotificationSettingsService eventNotificationSettingsService { get; set; } = null!;
        [Inject] private IConfiguration config { get; set; } = null!;
        /// <summary>
        /// Filled once by FetchData and read only for LocationId. It stays null if loading has not
        /// finished or threw, and orders then get a null LocationId.
        /// </summary>
        private DBModel.StationSettingsTB? deviceSettings { get; set; }
        [Inject]
        private IStationSettingsService stationSettingsService { get; set; } = null!;

        /// <summary>
        /// SVG markup strings handed to MudIcon as its Icon parameter by RenderPaymentCard.
        /// </summary>
        private const string CreditCardIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z\"/>";
        private const string StorefrontIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g/><g><path d=\"M21.9,8.89l-1.05-4.37c-0.22-0.9-1-1.52-1.91-1.52H5.05C4.15,3,3.36,3.63,3.15,4.52L2.1,8.89 c-0.24,1.02-0.02,2.06,0.62,2.88C2.8,11.88,2.91,11.96,3,12.06V19c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2v-6.94 c0.09-0.09,0.2-0.18,0.28-0.28C21.92,10.96,22.15,9.91,21.9,8.89z M18.91,4.99l1.05,4.37c0.1,0.42,0.01,0.84-0.25,1.17 C19.57,10.71,19.27,11,18.77,11c-0.61,0-1.14-0.49-1.21-1.14L16.98,5L18.91,4.99z M13,5h1.96l0.54,4.52 c0.05,0.39-0.07,0.78-0.33,1.07C14.95,10.85,14.63,11,14.22,11C13.55,11,13,10.41,13,9.69V5z M8.49,9.52L9.04,5H11v4.69 C11,10.41,10.45,11,9.71,11c-0.34,0-0.65-0.15-0.89-0.41C8.57,10.3,8.45,9.91,8.49,9.52z M4.04,9.36L5.05,5h1.97L6.44,9.86 C6.36,10.51,5.84,11,5.23,11c-0.49,0-0.8-0.29-0.93-0.47C4.03,10.21,3.94,9.78,4.04,9.36z M5,19v-6.03C5.08,12.98,5.15,13,5.23,13 c0.87,0,1.66-0.36,2.24-0.95c0.6,0.6,1.4,0.95,2.31,0.95c0.87,0,1.65-0.36,2.23-0.93c0.59,0.57,1.39,0.93,2.29,0.93 c0.84,0,1.64-0.35,2.24-0.95c0.58,0.59,1.37,0.95,2.24,0.95c0.08,0,0.15-0.02,0.23-0.03V19H5z\"/></g></g>";
        private const string ChevronRightIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 6L8.59 7.41 13.17 12l-4.58 4.59L10 18l6-6z\"/>";

        /// <summary>
        /// Two decorative circles placed absolutely behind the content. Their pointer-events: none
        /// keeps them from catching taps meant for the cards underneath.
        /// </summary>
        private const string BackgroundMarkup =
            "<div class=\"absolute\" style=\"top: -10%; right: -5%; width: 45vw; height: 45vw; border-radius: 50%; background: radial-gradient(circle, rgba(37, 99, 235, 0.06) 0%, transparent 70%); position: absolute; pointer-events: none;\"></div>\r\n" +
            "    <div class=\"absolute\" style=\"bottom: -10%; left: -5%; width: 30vw; height: 30vw; border-radius: 50%; background: radial-gradient(circle, rgba(37, 99, 235, 0.04) 0%, transparent 70%); position: absolute; pointer-events: none;\"></div>";

        /// <summary>
        /// Styles for the payment-card, icon-container and arrow-indicator classes that
        /// RenderPaymentCard emits. Since BuildRenderTree adds this block after both branches, it
        /// is present whichever view is showing.
        /// </summary>
        private const string PageStyles = @"<style>

    /* Estilo de las tarjetas de pago */
    .payment-card {
        width: 100%;
        background-color: white;
        border: 2.5px solid #E2E8F0;
        border-radius: 2rem;
        display: flex;
        justify-content: space-between;
        align-items: center;
        padding-right: 1.5rem;
        transition: all 0.2s cubic-bezier(0.4, 0, 0.2, 1);
        cursor: pointer;
        position: relative;
    }

    .payment-card:hover {
        border-color: #2563EB;
        transform: translateY(-4px);
        box-shadow: 0 12px 25px -5px rgba(37, 99, 235, 0.1);
    }

    .payment-card:active {
        transform: scale(0.98);
        background-color: #F8FAFC;
    }

    .icon-container {
        width: 80px;
        height: 80px;
        border-radius: 1.25rem;
        display: flex;
        align-items: center;
        justify-content: center;
    }

    .arrow-indicator {
        color: #CBD5E1;
        transition: transform 0.2s;
    }

    .payment-card:hover .arrow-indicator {
        color: #2563EB;
        transform: translateX(5px);
    }


</style>";

        #endregion
        #region Render
        /// <summary>
        /// FetchData asks for its own re-render through InvokeAsync(StateHasChanged) when it
        /// finishes, so any render before that sees deviceSettings as null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            FetchData();
            base.OnInitialized();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {

        }

        /// <summary>
        /// Sequence numbers are fixed literals for each call site, which Blazor's diffing depends
        /// on. The PaymentLocal branch uses 0–2, the choice screen uses 3–42 and the shared style
        /// block uses 43, so the two branches never reuse a number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (payHere)
            {
                builder.OpenComponent<PaymentLocal>(0);
                // The shared cart object is passed in as a parameter, and the outcome comes back
                // through OnPaymentLocalConfirmationEvent with the cart PaymentLocal returns.
                builder.AddComponentParameter(1, "shoppingCart", shoppingService.myShoppingCart);
                builder.AddComponentParameter(2, "OnPaymentLocalConfirmationEvent", EventCallback.Factory.Create<ShoppingCartTB>(this, OnPaymentLocalConfirmationEvent));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "d-flex flex-column align-center justify-center relative px-6 kiosk-bleed");
                builder.AddAttribute(5, "style", "flex: 1 1 auto; min-height: 0; width: 100%; background-color: #F9FAFB;");
                // Added as raw markup, so the string is inserted into the DOM without escaping.
                builder.AddMarkupContent(6, BackgroundMarkup);

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "d-flex flex-column align-center w-100 z-10");
                builder.AddAttribute(9, "style", "max-width: 700px;");

                // Greeting
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "text-center mb-4");
                builder.OpenComponent<MudText>(12);
                builder.AddComponentParameter(13, "Typo", Typo.h5);
                builder.AddComponentParameter(14, "Style", "font-weight: 600; color: #64748B; letter-spacing: 0.5px;");
                // Each ChildContent lambda gets its own builder, so its sequence numbers start
                // again at 0 without clashing with the outer ones.
                builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(0, languageContainerService.Keys["WelcomeBackMsg"]);
                    content.AddContent(1, " ");
                    content.OpenElement(2, "span");
                    content.AddAttribute(3, "style", "color: #2563EB; font-weight: 800;");
                    // With no cart, order or delivery person the chain yields null and nothing is
                    // rendered for the name, leaving only the "!" inside the span.
                    content.AddContent(4, shoppingService.myShoppingCart?.Order?.DeliveryPerson?.FullName);
                    content.AddContent(5, "!");
                    content.CloseElement();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                // Question
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "text-center mb-12");
                builder.OpenComponent<MudText>(18);
                builder.AddComponentParameter(19, "Typo", Typo.h3);
                builder.AddComponentParameter(20, "Style", "font-weight: 900; color: #111827; letter-spacing: -1.5px; line-height: 1.1; font-size: clamp(2rem, 5vw, 3rem);");
                builder.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(0, languageContainerService.Keys["AskPaymentMethodMsg"])));
                builder.CloseComponent();
                builder.CloseElement();

                // Payment options
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "d-flex flex-column gap-6 w-100 mb-12");
                // Each card takes one outer sequence number (24 and 25), and RenderPaymentCard
                // opens a region there for its inner numbers. titleKey and subtitleKey are
                // localization keys, not display text.
                RenderPaymentCard(builder, 24, EventCallback.Factory.Create<MouseEventArgs>(this, PayRightHere), "icon-container bg-blue-50", CreditCardIcon, "font-size: 3rem; color: #2563EB;", "RightHere", "CreditDebit");
                RenderPaymentCard(builder, 25, EventCallback.Factory.Create<MouseEventArgs>(this, PayAtCounter), "icon-container bg-slate-100", StorefrontIcon, "font-size: 3rem; color: #334155;", "AtCounter", "CashCreditDebit");
                builder.CloseElement();

                // Actions
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "d-flex flex-column flex-sm-row gap-4 w-100");

                // Cancel deletes the cart and returns to the kiosk start; the filled button
                // returns to step2 and keeps the cart.
                builder.OpenComponent<MudButton>(28);
                builder.AddComponentParameter(29, "Variant", Variant.Outlined);
                builder.AddComponentParameter(30, "Color", MudBlazor.Color.Error);
                builder.AddComponentParameter(31, "Class", "rounded-2xl flex-grow-1");
                builder.AddComponentParameter(32, "Style", "border: 3px solid currentColor !important; height: 72px; font-weight: 900; font-size: 1.25rem; letter-spacing: 1px;text-transform: uppercase; background-color: white;");
                builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelOrder));
                builder.AddAttribute(34, "ChildContent", (RenderFragment)(content => content.AddContent(0, languageContainerService.Keys["CancelOrder"])));
                builder.CloseComponent();

                builder.OpenComponent<MudButton>(35);
                builder.AddComponentParameter(36, "Variant", Variant.Filled);
                builder.AddComponentParameter(37, "Color", MudBlazor.Color.Primary);
                builder.AddComponentParameter(38, "DropShadow", false);
                builder.AddComponentParameter(39, "Class", "rounded-2xl flex-grow-1 shadow-blue");
                builder.AddComponentParameter(40, "Style", "height: 72px; font-weight: 900; font-size: 1.25rem; letter-spacing: 1px;text-transform: uppercase;");
                builder.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnKeepShopping));
                builder.AddAttribute(42, "ChildContent", (RenderFragment)(content => content.AddContent(0, languageContainerService.Keys["KeepShopping"])));
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            // Emitted after both branches, so the card styles exist even while PaymentLocal is
            // shown.
            builder.AddMarkupContent(43, PageStyles);
        }

        /// <summary>
        /// Wraps one clickable card in a region at the given sequence. A region has its own
        /// sequence space, so the same literal inner numbers 0–21 can be reused on every call
        /// without confusing the diff.
        /// </summary>
        private void RenderPaymentCard(RenderTreeBuilder builder, int sequence, EventCallback<MouseEventArgs> onClick, string iconContainerClass, string icon, string iconStyle, string titleKey, string subtitleKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "payment-card active-ring");
            // Blazor runs the EventCallback and re-renders this component when the handler
            // completes. That re-render is what makes PayRightHere's flag change visible.
            builder.AddAttribute(2, "onclick", onClick);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex align-center gap-6 pa-6");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", iconContainerClass);
            builder.OpenComponent<MudIcon>(7);
            builder.AddComponentParameter(8, "Icon", icon);
            builder.AddComponentParameter(9, "Style", iconStyle);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "text-left");
            builder.OpenComponent<MudText>(12);
            builder.AddComponentParameter(13, "Style", "font-weight: 900; color: #111827; font-size: 1.5rem; line-height: 1.2;");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(0, languageContainerService.Keys[titleKey])));
            builder.CloseComponent();
            builder.OpenComponent<MudText>(15);
            builder.AddComponentParameter(16, "Style", "font-weight: 600; color: #64748B; font-size: 1.1rem;");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(0, languageContainerService.Keys[subtitleKey])));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "arrow-indicator");
            builder.OpenComponent<MudIcon>(20);
            builder.AddComponentParameter(21, "Icon", ChevronRightIcon);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseRegion();
        }
        #endregion
        #region Methods
        /// <summary>
        /// The ??= keeps settings that are already loaded, so only the first successful call
        /// reaches the service. Any exception is swallowed and leaves deviceSettings null. The
        /// finally block requests a re-render through InvokeAsync whether or not loading succeeded.
        /// </summary>
        private async Task FetchData()
        {
            try
            {
                deviceSettings ??= await stationSettingsService.GetFirstAsync();
            }
            catch (Exception)
            {
            }
            finally
            {
                await InvokeAsync(StateHasChanged);
            }
        }

        public void Dispose()
        {
        }
        #endregion

        /// <summary>
        /// Only flips the flag; the re-render that follows the click swaps the choice screen for
        /// PaymentLocal.
        /// </summary>
        private void PayRightHere()
        {
            payHere = true;
        }
        protected async Task PayAtCounter()
        {
            // A lifted comparison: a null cart, order or Items gives null, and null > 0 is false,
            // so an empty or missing order does nothing at all.
            if (shoppingService.myShoppingCart?.Order?.Items?.Count > 0)
            {
                // Defaults are applied in a fixed order. Customer must be resolved, falling back
                // to the POS customer, before CustomerId, DeliveryPerson and DeliveryContact read
                // from it. The person and contact are only filled when not already set.
                shoppingService.myShoppingCart.Order.LocationId = deviceSettings?.LocationId;
                shoppingService.myShoppingCart.Order.DesiredDateTimeUtC = System.DateTime.Now.ToUniversalTime();
                shoppingService.myShoppingCart.Order.Customer = shoppingService.myShoppingCart.Order.Customer ?? await customerService.GetPosCustomerAsync();
                shoppingService.myShoppingCart.Order.CustomerId = shoppingService.myShoppingCart.Order.Customer?.Id;
                shoppingService.myShoppingCart.Order.DeliveryPerson = shoppingService.myShoppingCart.Order.DeliveryPerson ?? shoppingService.myShoppingCart.Order.Customer?.Person ?? null;
                shoppingService.myShoppingCart.Order.DeliveryContact = shoppingService.myShoppingCart.Order.DeliveryContact ?? shoppingService.myShoppingCart.Order.Customer?.Contact ?? null;
                // When this returns null, the method ends without notifying, printing or
                // navigating, and the customer stays on this page.
                var cart = await shoppingService.PutOnHoldOrderAsync(shoppingService.myShoppingCart);
                if (cart != null)
                {
                    // Replacing the cart with the returned one means the notification and the
                    // ticket print use the order as saved, including its Id.
                    shoppingService.myShoppingCart = cart;

                    // Notify staff of the new order waiting at the counter
                    try
                    {
                        var eventNotificationParameters = new EventNotificationParameters()
                        {
                            EventNotificationType = EventNotificationType.NewOrderAtCounter,
                            order = shoppingService.myShoppingCart.Order,
                        };
                        // Failures here are swallowed so that a notification problem cannot stop
                        // the ticket from printing or the page from moving on.
                        await eventNotificationSettingsService.SendEventNotificationAsync(eventNotificationParameters);

                    }
                    catch { }

                    // Print the order number ticket only; the receipt is
                    // printed after the payment is taken.
                    bool ticketPrinted = false;
                    try
                    {
                        var ticketResult = await printDocumentsService.PrintOrderNumber(shoppingService.myShoppingCart.Order.Id);
                        // Only an explicit Success of true counts, so a null result is treated as
                        // not printed and logged with its error.
                        ticketPrinted = ticketResult?.Success == true;
                        if (!ticketPrinted)
                            Pos.Helper.PosLog.Warn($"KIOSK ticket not printed: {ticketResult?.Error}");
                    }
                    catch (System.Exception pe)
                    {
                        Pos.Helper.PosLog.Warn(nameof(PayAtCounter), pe);
                    }

                    // Send the customer to the final step.
                    navigationManager.NavigateTo(ticketPrinted ? "./kiosk/final" : "./kiosk/final?printed=false", false);
                }
            }
        }
        private async Task OnKeepShopping()
        {
            // The cart is left untouched, so the customer can return to step2 and add items.
            navigationManager.NavigateTo("./kiosk/step2", false);
        }
        protected async Task OnCancelOrder()
        {
            // The cart is deleted before navigating, so the kiosk start page opens with no
            // leftover order.
            await shoppingService.DeleteShoppingCartAsync();
            navigationManager.NavigateTo("./kiosk", false);
        }

        /// <summary>
        /// Callback from PaymentLocal. A null cart skips all processing and only resets the flag.
        /// Resetting payHere brings back the choice screen unless CheckOrderPayments has already
        /// navigated away.
        /// </summary>
        protected async Task OnPaymentLocalConfirmationEvent(ShoppingCartTB shoppingCart)
        {
            if (shoppingCart is not null)
            {
                shoppingService.myShoppingCart = shoppingCart;
                await CheckOrderPayments();
            }
            payHere = false;
        }
        /// <summary>
        /// Goes ahead only when the order has at least one payment. It saves the cart first and
        /// then reads AmountDue from the saved version. For example, if the saved order reports
        /// AmountDue 5 after a partial payment, nothing more happens and the caller shows the
        /// choice screen again. At 0 or less, the order is finalized.
        /// </summary>
        private async Task CheckOrderPayments()
        {
            try
            {
                if (shoppingService.myShoppingCart?.Order?.LPayments?.Count > 0)
                {
                    shoppingService.myShoppingCart = await shoppingService.UpdateShoppingCartAsync(shoppingService.myShoppingCart);
                    if (shoppingService.myShoppingCart.Order.AmountDue <= 0)
                    {
                        // The same default-filling sequence as PayAtCounter, with Customer
                        // resolved before the fields that depend on it.
                        shoppingService.myShoppingCart.Order.LocationId = deviceSettings?.LocationId;
                        shoppingService.myShoppingCart.Order.DesiredDateTimeUtC = System.DateTime.Now.ToUniversalTime();
                        shoppingService.myShoppingCart.Order.Customer = shoppingService.myShoppingCart.Order.Customer ?? await customerService.GetPosCustomerAsync();
                        shoppingService.myShoppingCart.Order.CustomerId = shoppingService.myShoppingCart.Order.Customer?.Id;
                        shoppingService.myShoppingCart.Order.DeliveryPerson = shoppingService.myShoppingCart.Order.DeliveryPerson ?? shoppingService.myShoppingCart.Order.Customer?.Person ?? null;
                        shoppingService.myShoppingCart.Order.DeliveryContact = shoppingService.myShoppingCart.Order.DeliveryContact ?? shoppingService.myShoppingCart.Order.Customer?.Contact ?? null;
                        // Both Result and a non-null Data are needed to finish. Otherwise the
                        // method falls through without navigating, and the caller returns the
                        // customer to the choice screen.
                        var apiResult = await orderService.ProcessOrderFromPosSystem(shoppingService.myShoppingCart.Order);
                        if (apiResult.Result && apiResult.Data != null)
                        {
                            // The processed order from the API replaces the local one, so the
                            // receipt and kitchen prints use its Id.
                            shoppingService.myShoppingCart.Order = apiResult.Data;

                            // 1. PRINT the receipt now that the order is paid.
                            bool receiptPrinted = false;
                            try
                            {
                                var receiptResult = await printDocumentsService.PrintOrderReceipt(shoppingService.myShoppingCart.Order.Id);
                                // As with the counter ticket, only Success == true counts, and a
                                // missing result is logged and reported to the final step as not
                                // printed.
                                receiptPrinted = receiptResult?.Success == true;
                                if (!receiptPrinted)
                                    Pos.Helper.PosLog.Warn($"KIOSK receipt not printed: {receiptResult?.Error}");
                            }
                            catch (System.Exception pe)
                            {
                                Pos.Helper.PosLog.Warn(nameof(CheckOrderPayments), pe);
                            }

                            // 2. THEN kitchen tickets, so a missing printer never
                            // blocks the client-facing receipt.
                            try
                            {
                                // Exceptions are swallowed so that kitchen printing cannot block
                                // the status notification or the navigation.
                                await signalRNotificationsService.PrintKitchenProductsAsync(shoppingService.myShoppingCart.Order.Id);
                            }
                            catch { }

                            // 3. STATUS notification.
                            try
                            {
                                var eventNotificationParameters = new EventNotificationParameters()
                                {
                                    EventNotificationType = EventNotificationType.NewOrder,
                                    order = shoppingService.myShoppingCart.Order,
                                };
                                // Sent with the NewOrder type, unlike the NewOrderAtCounter type
                                // used for orders put on hold.
                                await eventNotificationSettingsService.SendEventNotificationAsync(eventNotificationParameters);
                            }
                            catch { }

                            navigationManager.NavigateTo(receiptPrinted ? "./kiosk/final" : "./kiosk/final?printed=false", false);
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in saving, processing or filling in the order ends here. It is
                // logged and its message is shown in a snackbar, and the caller then resets
                // payHere.
                Pos.Helper.PosLog.Warn(nameof(CheckOrderPayments), ex);
                snackbar.Add(ex.Message, MudBlazor.Severity.Error);
            }
        }
    }
}
