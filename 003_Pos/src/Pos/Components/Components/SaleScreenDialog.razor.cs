/*
 * Runs the payment dialog for a shopping cart. On start it loads the terminal and station settings
 * once, passes the cart through the local cart service, and fills the tendered, remaining and last
 * quick-button values from the order's AmountDue. Keypad and quick buttons build a tendered
 * string. Picking a payment method parses that string into a new payment, charges cards through
 * the gateway device or checks on-account credit, appends the payment to the order and refreshes.
 * Deleting a payment asks for confirmation and refunds gateway card payments first. When nothing
 * is due, the cash drawer opens if cash was taken, the change is shown, and the dialog closes with
 * the cart.
 */
using AKSoftware.Localization.MultiLanguages;
using Blazored.LocalStorage;
using DBModel;
using DBModel.Enums;
using DBModel.Extensions;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Pos.Services;
using ShareServices.ClientServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata.Ecma335;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using static MudBlazor.Colors;
using ShareLibrary;

namespace Pos.Components.Components
{
    public partial class SaleScreenDialog : IDisposable
    {
        /// <summary>
        /// Cascaded dialog instance; closing it with Ok hands the cart back to the caller, and
        /// Cancel returns no cart.
        /// </summary>
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Replaced on every FetchData by the cart that UpdateShoppingCartAsync returns, so later
        /// code always works on that returned instance.
        /// </summary>
        [Parameter]
        public ShoppingCartTB shoppingCart { get; set; }

        [Inject]
        IDialogService dialogService { get; set; }
        [Inject]
        IJSRuntime jsRuntime { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }
        [Inject]
        ILanguageContainerService languageContainerService { get; set; }
        [Inject]
        ISnackbar snackbar { get; set; }
        [Inject]
        IConfiguration config { get; set; }
        [Inject]
        IShoppingCartLocalService shoppingCartLocalService { get; set; }
        [Inject]
        IPaymentGatewayService paymentGatewayService { get; set; }
        [Inject]
        IPosTerminalSettingsService posTerminalSettingsService { get; set; }
        /// <summary>
        /// Loaded once by FetchData; its HSN and ApiKey are copied onto each card payment before it
        /// is sent to the device.
        /// </summary>
        PosTerminalSettingsTB posTerminalSettings { get; set; }
        [Inject]
        IStationSettingsService stationSettingsService { get; set; }
        StationSettingsTB stationSettings { get; set; }
        [Inject]
        ICashDrawerService cashDrawerService { get; set; }
        [Inject]
        IPrinterSettingsService printerSettingsService { get; set; }
        /// <summary>
        /// The last slot is overwritten on each refresh with AmountDue rounded up, e.g. 23.40
        /// becomes 24, or 0 when nothing is due.
        /// </summary>
        public List<decimal> quickButons { get; set; } = new List<decimal>() { 5, 10, 20, 50, 100, 0 };
        /// <summary>
        /// Payment highlighted in the list and the one OnDeleteItem acts on; null when none is
        /// picked.
        /// </summary>
        OrderPaymentModel selectedPayment { get; set; }
        /// <summary>
        /// Raw keypad input; every FetchData resets it to the amount due, and
        /// OnPaymentMethodSelected parses it.
        /// </summary>
        private string tenderedText { get; set; } = "";
        private string[] tenderedButtons = new[] { "7", "8", "9", "4", "5", "6", "1", "2", "3", ".", "0", "Clear" };
        private string remainingText { get; set; } = "";
        /// <summary>
        /// Set through ShowLoading while a card sale waits on the device.
        /// </summary>
        private bool showOverlay { get; set; }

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
        /// The ??= assignments fetch the settings only on the first call. Any exception skips the
        /// remaining steps silently, and the finally block still re-renders.
        /// </summary>
        private async Task FetchData()
        {
            try
            {
                stationSettings ??= await stationSettingsService.GetFirstAsync();
                posTerminalSettings ??= await posTerminalSettingsService.GetFirstAsync();
                shoppingCart = await shoppingCartLocalService.UpdateShoppingCartAsync(shoppingCart);
                // Each refresh deselects every payment and nulls selectedPayment, so a delete
                // can't target a row from before the refresh.
                await ClearCartItemSelection();
                // Overpaid or settled orders show 0.00 instead of a negative amount; e.g.
                // AmountDue 23.4 gives "23.40".
                tenderedText = shoppingCart.Order.AmountDue <= decimal.Zero ? decimal.Zero.ToString("F2") : shoppingCart.Order.AmountDue.ToString("F2");
                remainingText = shoppingCart.Order.AmountDue <= decimal.Zero ? decimal.Zero.ToString("F2") : shoppingCart.Order.AmountDue.ToString("F2");
                quickButons[quickButons.Count - 1] = shoppingCart.Order.AmountDue <= decimal.Zero ? decimal.Zero : Math.Ceiling(shoppingCart.Order.AmountDue);
            }
            catch { }
            finally
            {
                // InvokeAsync runs the re-render on the renderer's context, because this can
                // follow awaited service calls.
                await InvokeAsync(StateHasChanged);
            }
        }


        private void OnSubmit() => MudDialog.Close(DialogResult.Ok(shoppingCart));
        private void OnCancel() => MudDialog.Cancel();
        public void Dispose()
        {


        }
        /// <summary>
        /// Appends the pressed key to the current text, which FetchData has pre-filled. With
        /// "23.40" shown, pressing 5 gives "23.405". A second "." is ignored, and "Clear" empties
        /// the text.
        /// </summary>
        protected async Task TenderedButtonsPress(string buttonValue)
        {
            if (buttonValue == "." && tenderedText.Contains('.'))
                return;

            if (buttonValue == "Clear")
                tenderedText = string.Empty;
            else
                tenderedText += buttonValue;

        }
        /// <summary>
        /// Replaces the whole entry rather than appending, e.g. 20 becomes "20.00".
        /// </summary>
        protected async Task QuickButtonsPress(decimal buttonValue)
        {
            tenderedText = buttonValue.ToString("F2");
        }
        /// <summary>
        /// Selection is exclusive: all flags are cleared before the new item is marked.
        /// </summary>
        public async Task OnSelectCartItem(OrderPaymentModel item)
        {
            await ClearCartItemSelection();
            selectedPayment = item;
            selectedPayment.Selected = true;
        }
        private async Task ClearCartItemSelection()
        {
            // The null-conditional chain skips the loop when Order or LPayments is null.
            if (shoppingCart.Order?.LPayments?.Count > 0)
            {
                foreach (var item in shoppingCart.Order.LPayments)
                {
                    item.Selected = false;

                }
            }
            selectedPayment = null;

        }
        /// <summary>
        /// Returns at once with no selection. Card payments carrying a gateway response are
        /// refunded on the device first. If the refund returns no Data, an error is shown and
        /// selectedPayment is nulled, so the payment stays in the list. Card payments without a
        /// response are simply removed. On-account payments lower the customer's AmountDue.
        /// </summary>
        private async Task OnDeleteItem()
        {
            if (selectedPayment == null)
                return;
            var dialog = await dialogService.ShowAsync<ConfirmationDialog>(languageContainerService.Keys["Confirmation"],
               new DialogParameters<ConfirmationDialog>
               {
                   { x => x.ContentText, $"Are you sure you want to delete selected payment: Type:{selectedPayment.PaymentMethodType.GetDescription()} - {selectedPayment.Amount.ToString("C2")}?"},
                   { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                   { x => x.Color,  Color.Error},
               },
            new DialogOptions()
            {
                CloseButton = true,
                MaxWidth = MaxWidth.Small,
                FullWidth = true,
                BackdropClick = false,
            });
            var result = await dialog.Result;
            // A null result is not treated as a cancel, so the delete goes ahead.
            if (result?.Canceled ?? false)
                return;
            switch (selectedPayment.PaymentMethodType)
            {
                case PaymentMethodType.VisaMastercardCard:
                case PaymentMethodType.DebitCard:
                    if (selectedPayment?.ApiGateWayResponse != null)
                    {
                        var response = await paymentGatewayService.Device_Refund(selectedPayment);
                        if (response?.Data == null)
                        {
                            var info = await dialogService.ShowAsync<InfoDialog>(languageContainerService.Keys["Error"],
                                   new DialogParameters<InfoDialog>
                                   {
                               { x => x.ContentText, $"Payment could not be canceled at this time. Plase try again. {response?.Message}" },
                               { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                               { x => x.Color,  Color.Error},
                                   },
                            new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Small }
                                 );
                            var infoResult = await info.Result;
                            selectedPayment = null;
                        }

                    }
                    break;
                case PaymentMethodType.OnAccount:
                    // The on-account reversal happens only when the customer exists and
                    // CreditAmount is positive; otherwise the payment is just removed.
                    if (shoppingCart.Order.Customer != null && shoppingCart.Order.Customer.CreditAmount > 0)
                        shoppingCart.Order.Customer.AmountDue -= selectedPayment.Amount;
                    break;
            }
            if (selectedPayment != null)
                shoppingCart.Order.LPayments.Remove(selectedPayment);
            // Recomputes the displayed amounts and clears the selection after the list changes.
            await this.FetchData();
        }
        private async Task OnPaymentMethodSelected(PaymentMethodType paymentMethodType)
        {
            // Blank input does nothing, not even a refresh.
            if (string.IsNullOrWhiteSpace(tenderedText))
                return;

            // Takes the first numeric run from the text: "$12.50" gives "12.50", and "12." gives
            // "12". With no digits the match is empty, TryParse fails and no payment is added.
            var tendered = System.Text.RegularExpressions.Regex.Match(tenderedText, @"\d*\.?\d+").Value;
            // Only a decimal point is allowed, with no sign or thousands separator, and it is read
            // in the invariant culture, so the separator must be ".".
            if (decimal.TryParse(tendered, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out var amount))
            {
                shoppingCart.Order.LPayments = shoppingCart.Order.LPayments ?? new List<OrderPaymentModel>();
                // The helper builds the payment from the order. Method, amount and a zero
                // surcharge are then set on it.
                var payment = ShareLibrary.Helper.GetNewOrderPaymentFromOrder(shoppingCart.Order);
                payment.PaymentMethodType = paymentMethodType;
                payment.Amount = amount;
                payment.SurchargeAmount = decimal.Zero;
                switch (paymentMethodType)
                {
                    case PaymentMethodType.VisaMastercardCard:
                    case PaymentMethodType.DebitCard:
                        // The notice must be dismissed before the device sale starts. Its result
                        // is not checked, so closing it still proceeds.
                        var dialog = await dialogService.ShowAsync<InfoDialog>(languageContainerService.Keys["Information"],
                           new DialogParameters<InfoDialog>
                           {
                           { x => x.ContentText, $"PLEASE INSTRUCT THE CUSTOMER TO USE THE POS TERMINAL" },
                           { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                           { x => x.Color,  Color.Dark},
                           },
                        new DialogOptions()
                        {
                            CloseButton = true,
                            MaxWidth = MaxWidth.Small,
                            FullWidth = true,
                            BackdropClick = false,
                        }
                             );

                        var result = await dialog.Result;

                        // The overlay call is not awaited, so it does not hold up the device
                        // request.
                        _ = ShowLoading(true);
                        payment.HardWare_HSN = posTerminalSettings?.HSN;
                        payment.HardWare_ApiKey = posTerminalSettings?.ApiKey;
                        // On success the payment is replaced by the gateway's returned Data, and
                        // that is what gets added. Empty Data drops the payment and shows the
                        // gateway message.
                        var response = await paymentGatewayService.Device_Sale(payment);
                        _ = ShowLoading(false);
                        if (response?.Data == null)
                        {
                            payment = null;
                            var info = await dialogService.ShowAsync<InfoDialog>(languageContainerService.Keys["Information"],
                                   new DialogParameters<InfoDialog>
                                   {
                                    { x => x.ContentText, $"Payment Notification: {response?.Message}" },
                                    { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                                    { x => x.Color,  Color.Error},
                                   },
                            new DialogOptions()
                            {
                                CloseButton = true,
                                MaxWidth = MaxWidth.Small,
                                FullWidth = true,
                                BackdropClick = false,
                            }
                                 );

                            var infoResult = await info.Result;
                        }
                        else
                        {
                            payment = response.Data;
                        }
                        break;
                    case PaymentMethodType.OnAccount:
                        // Accepted only when the customer's AmountAvailable is positive and covers
                        // the amount. E.g. with 100 available, 30 passes and adds 30 to the
                        // customer's AmountDue, while 120 is refused.
                        if (shoppingCart.Order.Customer != null && shoppingCart.Order.Customer.AmountAvailable > 0 && payment.Amount <= shoppingCart.Order.Customer?.AmountAvailable)
                            shoppingCart.Order.Customer.AmountDue += payment.Amount;
                        else
                        {
                            var info = await dialogService.ShowAsync<InfoDialog>(languageContainerService.Keys["Information"],
                                  new DialogParameters<InfoDialog>
                                  {
                           { x => x.ContentText, "This payment method is not available" },
                           { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                           { x => x.Color,  Color.Dark},
                                  },
                       new DialogOptions()
                       {
                           CloseButton = true,
                           MaxWidth = MaxWidth.Small,
                           FullWidth = true,
                           BackdropClick = false,
                       }
                            );

                            var infoResult = await info.Result;
                            payment = null;
                        }
                        break;
                }
                if (payment != null)
                    shoppingCart.Order.LPayments.Add(payment);
                payment = null;
            }

            // Runs even when parsing failed, which resets the tendered text to the amount due.
            await this.FetchData();
            // The sale counts as finished once AmountDue is zero or negative.
            if (shoppingCart.Order.AmountDue <= decimal.Zero)
            {
                // The drawer opens and the change is shown only if some payment on the order is
                // cash. The change dialog receives AmountDue as it stands, zero or below.
                if (shoppingCart.Order.LPayments.Any(x => x.PaymentMethodType == PaymentMethodType.Cash))
                {
                    await OnOpenDrawer();
                    var dialog = await dialogService.ShowAsync<ChangeAmtDialog>(languageContainerService.Keys["Change"],
                        new DialogParameters<ChangeAmtDialog>
                        {
                            { x => x.ChangeAmt, shoppingCart.Order.AmountDue },
                        },
                    new DialogOptions()
                    {
                        CloseButton = true,
                        MaxWidth = MaxWidth.Medium,
                        FullWidth = true,
                        BackdropClick = false,
                    }
                        );
                    var dialogResult = await dialog.Result;
                }
                // Closes with the cart whether or not the change dialog was shown.
                MudDialog.Close(DialogResult.Ok(shoppingCart));
            }
        }
        /// <summary>
        /// The try/finally always re-renders, so the overlay change becomes visible.
        /// </summary>
        protected async Task ShowLoading(bool loading)
        {
            try
            {
                showOverlay = loading;
            }
            catch { }
            finally
            {
                await InvokeAsync(StateHasChanged);

            }
        }

        /// <summary>
        /// A false result warns the cashier through the snackbar. Exceptions are swallowed so the
        /// sale can still complete.
        /// </summary>
        protected async Task OnOpenDrawer()
        {
            try
            {
                var opened = await cashDrawerService.OpenAsync();
                if (!opened)
                    snackbar.Add("The cash drawer could not be opened: check the station receipt printer.", Severity.Warning);
            }
            catch (Exception)
            { }
        }


    }
}
