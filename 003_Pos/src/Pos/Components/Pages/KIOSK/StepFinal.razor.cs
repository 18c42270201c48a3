/*
 * Shows the kiosk's closing confirmation page after an order. The page has a paid or unpaid
 * headline, the cart's order number in a large card, a receipt message, and one button that
 * empties the shopping cart and goes back to the kiosk start page. All content comes from the
 * injected shopping cart service and language keys, and the "printed" query flag controls the
 * receipt wording and an error snackbar. BuildRenderTree writes the markup by hand and hands each
 * section to a helper inside its own region, so each helper numbers its frames from zero.
 */
using System;
using System.Threading.Tasks;
using MudBlazor;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using AKSoftware.Localization.MultiLanguages;
using Pos.Services;

namespace Pos.Components.Pages.KIOSK
{
    [Layout(typeof(Pos.Components.Layout.KIOSK.MainLayout))]
    [Route("/kiosk/final")]
    public class StepFinal : ComponentBase, IDisposable
    {
        #region Injections
        [Inject]
        private IDialogService dialogService { get; set; } = default!;

        #endregion
        #region Variables
        [Inject]
        private IJSRuntime jsRuntime { get; set; } = default!;
        [Inject]
        private NavigationManager navigationManager { get; set; } = default!;
        [Inject]
        private ILanguageContainerService languageContainerService { get; set; } = default!;

        [Inject]
        private ISnackbar snackbar { get; set; } = default!;
        [Inject]
        private Microsoft.Extensions.Configuration.IConfiguration config { get; set; } = default!;
        [Inject] private IShoppingCartLocalService shoppingService { get; set; } = default!;
        /// <summary>
        /// Filled from the "printed" query string value; with no query value it stays null. The
        /// check in TicketPrinted ignores case, so "?printed=FALSE" counts as not printed, while
        /// "?printed=0" or a missing flag counts as printed.
        /// </summary>
        [SupplyParameterFromQuery(Name = "printed")]
        public string? PrintedFlag { get; set; }
        [Parameter]
        public string OrderNumber { get; set; } = "178";

        /// <summary>
        /// False only when the query flag explicitly says the receipt was not printed.
        /// </summary>
        protected bool TicketPrinted => !string.Equals(PrintedFlag, "false", StringComparison.OrdinalIgnoreCase);
        #endregion
        private Blazored.FluentValidation.FluentValidationValidator? _fluentValidation;
        #region Init Variables


        protected override async Task OnInitializedAsync()
        {

            FetchData();
            base.OnInitialized();
        }


        /// <summary>
        /// The firstRender check shows the warning once per component instance, so later re-renders
        /// do not stack duplicate snackbars.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // If the receipt could not be printed, tell the customer.
            if (firstRender && !TicketPrinted)
            {
                try
                {
                    // The message stays until the customer closes it, because RequireInteraction
                    // turns off auto-hide. Inside the lambda, config is the snackbar options
                    // parameter, not the injected IConfiguration property.
                    snackbar.Add(languageContainerService.Keys["TicketNotPrinted"],
                        Severity.Error,
                        config =>
                        {
                            config.RequireInteraction = true;
                            config.ShowCloseIcon = true;
                        });
                }
                catch { /* best effort notification */ }
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Inicializacion Datos
        /// </summary>
        /// <returns></returns>
        private async Task FetchData()
        {
            try
            {



            }
            finally
            {
                // The finally block queues a re-render on the renderer's dispatcher through
                // InvokeAsync, so the page refreshes even if the try block throws.
                await InvokeAsync(() => StateHasChanged());
            }
        }

        #endregion

        public void Dispose()
        {
        }

        /// <summary>
        /// The delete is awaited before navigating so the cart is cleared before the start page
        /// loads. The relative "./kiosk" is resolved against the app's base URI, and forceLoad
        /// false keeps this a client-side navigation.
        /// </summary>
        protected async Task OnCancelOrder()
        {
            
            await shoppingService.DeleteShoppingCartAsync();

            navigationManager.NavigateTo("./kiosk", forceLoad: false, replace: false);
        }

        #region Event Trigger

        private void OnFinish()
        {
        }

        #endregion

        #region Render
        /// <summary>
        /// Inserted raw with AddMarkupContent as two faint radial-gradient circles at opposite
        /// corners; pointer-events none keeps them from catching taps meant for the content above.
        /// </summary>
        private const string BackgroundGlowMarkup =
            "<div class=\"absolute\" style=\"top: -10%; right: -5%; width: 45vw; height: 45vw; border-radius: 50%; background: radial-gradient(circle, rgba(37, 99, 235, 0.06) 0%, transparent 70%); position: absolute; pointer-events: none;\"></div>\r\n" +
            "    <div class=\"absolute\" style=\"bottom: -10%; left: -5%; width: 35vw; height: 35vw; border-radius: 50%; background: radial-gradient(circle, rgba(37, 99, 235, 0.04) 0%, transparent 70%); position: absolute; pointer-events: none;\"></div>\r\n\r\n    ";

        /// <summary>
        /// SVG inner markup passed as the MudIcon Icon value in RenderReceiptInfo; it is drawn
        /// inside a 24 by 24 viewbox.
        /// </summary>
        private const string StoreIcon =
            "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g/><g><path d=\"M21.9,8.89l-1.05-4.37c-0.22-0.9-1-1.52-1.91-1.52H5.05C4.15,3,3.36,3.63,3.15,4.52L2.1,8.89 c-0.24,1.02-0.02,2.06,0.62,2.88C2.8,11.88,2.91,11.96,3,12.06V19c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2v-6.94 c0.09-0.09,0.2-0.18,0.28-0.28C21.92,10.96,22.15,9.91,21.9,8.89z M18.91,4.99l1.05,4.37c0.1,0.42,0.01,0.84-0.25,1.17 C19.57,10.71,19.27,11,18.77,11c-0.61,0-1.14-0.49-1.21-1.14L16.98,5L18.91,4.99z M13,5h1.96l0.54,4.52 c0.05,0.39-0.07,0.78-0.33,1.07C14.95,10.85,14.630,11,14.22,11C13.55,11,13,10.41,13,9.69V5z M8.49,9.52L9.04,5H11v4.69 C11,10.41,10.45,11,9.71,11c-0.34,0-0.65-0.15-0.89-0.41C8.57,10.3,8.45,9.91,8.49,9.52z M4.04,9.36L5.05,5h1.97L6.44,9.86 C6.36,10.51,5.84,11,5.23,11c-0.49,0-0.8-0.29-0.93-0.47C4.03,10.21,3.94,9.78,4.04,9.36z M5,19v-6.03C5.08,12.98,5.15,13,5.23,13 c0.87,0,1.66-0.36,2.24-0.95c0.6,0.6,1.4,0.95,2.31,0.95c0.87,0,1.65-0.36,2.23-0.93c0.59,0.57,1.39,0.93,2.29,0.93 c0.84,0,1.64-0.35,2.24-0.95c0.58,0.59,1.37,0.95,2.24,0.95c0.08,0,0.15-0.02,0.23-0.03V19H5z\"/></g></g>";

        /// <summary>
        /// Emitted at the end of the render tree; .order-number-card styles the card in
        /// RenderOrderNumber and .transition-scale gives the finish button its press-shrink effect.
        /// </summary>
        private const string OrderCardStyles =
            "<style>\r\n    \r\n    \r\n" +
            "    /* Tarjeta del número de orden con bordes premium y sombra */\r\n" +
            "    .order-number-card {\r\n" +
            "        width: 100%;\r\n" +
            "        max-width: 500px;\r\n" +
            "        aspect-ratio: 1.6 / 1;\r\n" +
            "        border: 4px solid #111827;\r\n" +
            "        border-radius: 2.5rem;\r\n" +
            "        position: relative;\r\n" +
            "        background-color: white;\r\n" +
            "        box-shadow: 0 25px 50px -12px rgba(0, 0, 0, 0.1);\r\n" +
            "        animation: card-appear 0.6s cubic-bezier(0.34, 1.56, 0.64, 1);\r\n" +
            "    }\r\n\r\n" +
            "    @keyframes card-appear {\r\n" +
            "        from { opacity: 0; transform: scale(0.8) translateY(30px); }\r\n" +
            "        to { opacity: 1; transform: scale(1) translateY(0); }\r\n" +
            "    }\r\n\r\n\r\n" +
            "    .transition-scale {\r\n" +
            "        transition: all 0.15s cubic-bezier(0.4, 0, 0.2, 1);\r\n" +
            "    }\r\n    \r\n" +
            "    .transition-scale:active {\r\n" +
            "        transform: scale(0.97);\r\n" +
            "    }\r\n" +
            "</style>";

        /// <summary>
        /// Paid wording needs at least one payment in the order's list. If the cart, order or list
        /// is null, the lifted comparison null &gt; 0 is false, so the unpaid text shows; a missing
        /// translation becomes an empty string.
        /// </summary>
        private string PaymentInfoText => shoppingService.myShoppingCart?.Order?.LPayments?.Count > 0
            ? languageContainerService.Keys["HeaderOrderNumberPaidInfo"] ?? ""
            : languageContainerService.Keys["HeaderOrderNumberUnPaidInfo"] ?? "";

        /// <summary>
        /// The outer full-height div holds the glow markup, an inner column of at most 700px with
        /// the header, order number and receipt info, and the absolutely positioned finish button.
        /// The style block is added after the outer div closes, as its sibling. Regions 7 to 10
        /// isolate each helper's sequence numbers from these.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // flex 1 1 auto with min-height 0 lets this container fill the layout's remaining
            // height without overflowing it.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column align-center justify-center relative px-6 kiosk-bleed");
            builder.AddAttribute(2, "style", "flex: 1 1 auto; min-height: 0; width: 100%; background-color: #F9FAFB;");
            builder.AddMarkupContent(3, BackgroundGlowMarkup);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-column align-center w-100 z-10");
            builder.AddAttribute(6, "style", "max-width: 700px;");
            builder.OpenRegion(7);
            RenderHeader(builder);
            builder.CloseRegion();
            builder.OpenRegion(8);
            RenderOrderNumber(builder);
            builder.CloseRegion();
            builder.OpenRegion(9);
            RenderReceiptInfo(builder);
            builder.CloseRegion();
            builder.CloseElement();

            builder.OpenRegion(10);
            RenderFinishButton(builder);
            builder.CloseRegion();
            builder.CloseElement();

            builder.AddMarkupContent(11, OrderCardStyles);
        }

        /// <summary>
        /// Two stacked MudText lines: the fixed "YouAreAllSet" greeting above the paid or unpaid
        /// text from PaymentInfoText. clamp() scales the font size with viewport width between the
        /// given bounds.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-center mb-10");

            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Typo", Typo.h5);
            builder.AddComponentParameter(4, "Style", "font-weight: 700; color: #64748B; letter-spacing: -0.5px; line-height: 1.2; font-size: clamp(1.0rem, 4vw, 1.4rem);");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, languageContainerService.Keys["YouAreAllSet"])));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(6);
            builder.AddComponentParameter(7, "Typo", Typo.h4);
            builder.AddComponentParameter(8, "Style", "font-weight: 700; color: #64748B; letter-spacing: -0.5px; line-height: 1.2; font-size: clamp(1.2rem, 4vw, 1.8rem);");
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, PaymentInfoText)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The card's size and entry animation come from .order-number-card in OrderCardStyles; the
        /// inner MudText only sets the large number's font.
        /// </summary>
        private void RenderOrderNumber(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-100 d-flex justify-center mb-16");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "order-number-card d-flex align-center justify-center bg-white shadow-xl");

            builder.OpenComponent<MudText>(4);
            builder.AddComponentParameter(5, "Style", "font-weight: 900; color: #111827; font-size: clamp(5rem, 15vw, 8rem); letter-spacing: -4px;");
            // Reads the order number from the cart, not from the OrderNumber parameter, and passes
            // an empty string to the helper when there is no cart or order.
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, ShareLibrary.Helper.RemoveLeftZeros(shoppingService.myShoppingCart?.Order?.OrderNumber ?? ""))));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// When TicketPrinted is true the text uses the "AReceiptHasBeenSent" key; when it is false
        /// it uses "WriteDownOrderNumber", matching the snackbar from OnAfterRenderAsync. A store
        /// icon in a round blue badge sits below.
        /// </summary>
        private void RenderReceiptInfo(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column align-center gap-4 mb-12");

            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Style", "font-weight: 600; color: #64748B; font-size: 1.1rem; text-align: center; max-width: 400px;");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, languageContainerService.Keys[TicketPrinted ? "AReceiptHasBeenSent" : "WriteDownOrderNumber"] ?? "")));
            builder.CloseComponent();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "rounded-full bg-blue-50 p-6");
            builder.OpenComponent<MudIcon>(7);
            builder.AddComponentParameter(8, "Icon", StoreIcon);
            builder.AddComponentParameter(9, "Style", "font-size: 60px; color: #2563EB;");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The button labelled "FinishReturn" runs OnCancelOrder, which clears the cart and returns
        /// to the kiosk start.
        /// </summary>
        private void RenderFinishButton(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Absolute positioning anchors the button bar to the bottom of the outer div, which
            // carries the relative class, so it stays at the bottom however tall the content
            // column is.
            builder.AddAttribute(1, "class", "absolute bottom-0 w-100 pa-8 d-flex justify-center z-10");

            builder.OpenComponent<MudButton>(2);
            builder.AddComponentParameter(3, "Variant", Variant.Filled);
            builder.AddComponentParameter(4, "Color", Color.Primary);
            builder.AddComponentParameter(5, "DropShadow", false);
            builder.AddComponentParameter(6, "Class", "rounded-2xl shadow-blue-premium w-100 transition-scale");
            builder.AddComponentParameter(7, "Style", "max-width: 400px; height: 72px; font-weight: 900; font-size: 1.2rem; letter-spacing: 0.5px; text-transform: uppercase;");
            // The callback is created with this component as receiver, so the component re-renders
            // after the awaited handler finishes.
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelOrder));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, languageContainerService.Keys["FinishReturn"])));
            builder.CloseComponent();

            builder.CloseElement();
        }
        #endregion
    }
}
