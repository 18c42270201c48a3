/*
 * Routes the restaurant POS page's configured function buttons to their actions and handles
 * cancelling the current order. OnClickBtnFunction switches on the button's function type. It
 * either calls a device or data service directly or hands off to a page handler. OnCancelOrder
 * pauses the UPC scan timer and, only when the cart has items, checks permission and asks for
 * confirmation. It then sends a cancel notification, clears the cart and navigates to the page
 * root, with the timer restarted on every exit path.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Pos.Components.Components;
using Pos.Helper;
using Pos.Services;
using ShareServices.ClientServices;

namespace Pos.Components.Pages.PosScreenRestaurant
{
    public partial class Index : ComponentBase, IDisposable
    {
		#region button functionino

		private async Task OnClickBtnFunction(ButtonFunctionDTO btnFunction)
		{
			// A null button does nothing, and any function type without a case falls to the empty
			// default.
			if (btnFunction is null)
				return;

			switch (btnFunction.BtnFunctionType)
			{
				case DBModel.Enums.BtnFunctionType.OpenUrl:
					await deviceSystemService.OpenUrlAsync(btnFunction.Url);
					break;

				case DBModel.Enums.BtnFunctionType.Product:
					if (btnFunction.ButtonId is not null)
					{
						// For Product buttons, ButtonId is the product key; if the lookup returns
						// null, the cart is left unchanged.
						var product = await productService.GetAsync(btnFunction.ButtonId.Value);
						if (product is not null)
						{
							await AddProductToCart(product);
						}
					}
					break;

				case DBModel.Enums.BtnFunctionType.SearchProductByKeyword:
					if (btnFunction.ButtonId is not null)
					{
						// For keyword search buttons, ButtonId itself is passed to the search
						// handler.
						await OnSearchProducts(btnFunction.ButtonId);
					}
					break;

				case DBModel.Enums.BtnFunctionType.InvoiceHistory:
					// Passes null as the device id when deviceSettings is unset; the history
					// handler runs only if a last order is found.
					var invoiceReprint = await orderService.GetLastAsync(deviceSettings?.Id);
					if (invoiceReprint is not null)
					{
						await OnInvoiceHistory(invoiceReprint);
					}
					break;

				case DBModel.Enums.BtnFunctionType.CancelOrder:
					await OnCancelOrder();
					break;

				case DBModel.Enums.BtnFunctionType.OpenDrawer:
					await OnOpenDrawer();
					break;

				case DBModel.Enums.BtnFunctionType.DiscountInvoice:
					await OnDiscountInvoice();
					break;

				case DBModel.Enums.BtnFunctionType.Calculator:
					await deviceSystemService.OpenCalculatorAsync();
					break;

				case DBModel.Enums.BtnFunctionType.DiscountPrice:
					await OnDiscountPrice();
					break;

				case DBModel.Enums.BtnFunctionType.ChangeQty:
					await OnChangeQty();
					break;

				case DBModel.Enums.BtnFunctionType.DeleteLine:
					await OnDeleteItem();
					break;

				case DBModel.Enums.BtnFunctionType.ReprintLine:
					await OnReorderLine();
					break;

				case DBModel.Enums.BtnFunctionType.TaxExempt:
					await OnTaxExempt();
					break;

				case DBModel.Enums.BtnFunctionType.InstantPo:
					await OnInstantPO();
					break;

				case DBModel.Enums.BtnFunctionType.CashPickup:
					await OnCashPickUp();
					break;

				case DBModel.Enums.BtnFunctionType.SendToKitchen:
					await OnSendToKitchen();
					break;

				default:
					break;
			}
		}

		#endregion button function

		#region Cancel Methods

		private async Task OnCancelOrder()
		{
			// Stopping the timer keeps scans from reaching the cart while dialogs are open; the
			// finally block restarts it, including after the early returns below.
			scanUpcTimer?.Stop();
			try
			{
				if (shoppingCart?.Order is null)
				{
					return;
				}

				// A cart with no items (or null Items) skips the permission check and confirmation
				// and is cleared straight away.
				if (shoppingCart.Order.Items?.Count > 0)
				{
					var isValid = await checkPermissionsService.ValidatePermission(DBModel.Enums.RolePermissionType.CancelB4PRINT);
					if (!isValid)
					{
						return;
					}

					var confirmation = (MudDialog: default(IDialogReference), Result: default(DialogResult));

					DialogParameters<ConfirmationDialog> confirmationDialogParams = new()
					{
						{ x => x.ContentText, $"Are you sure you want to cancel current order?" },
						{ x => x.ButtonText, languageContainerService.Keys["Accept"] },
						{ x => x.Color, Color.Error }
					};
					DialogOptions closeConfirmationDialogOptions = new()
					{
						CloseButton = true,
						MaxWidth = MaxWidth.Small,
						FullWidth = true,
						BackdropClick = false
					};
					confirmation.MudDialog = await dialogService.ShowAsync<ConfirmationDialog>(languageContainerService.Keys["Confirmation"],
						confirmationDialogParams, closeConfirmationDialogOptions);
					confirmation.Result = await confirmation.MudDialog.Result;
					// Closing or cancelling the dialog keeps the order; a null result counts as
					// not cancelled, so cancellation proceeds.
					if (confirmation.Result?.Canceled ?? false)
					{

						return;
					}
					else
					{
						try
						{
							var notis = new EventNotificationParameters()
							{
								EventNotificationType = DBModel.Enums.EventNotificationType.CancelOrder,
								order = shoppingCart.Order,
								orderItem = selectedItem
							};
							// Notification errors are swallowed so they cannot stop the cart from
							// being cleared.
							await eventNotificationSettingsService.SendEventNotificationAsync(notis);
						}
						catch { }
					}
				}

				#region Clean Items

				// The cart returned by the local service replaces the field.
				shoppingCart = await shoppingCartLocalService.CancelShoppingCartAsync(true);

				navigationManager.NavigateTo("./", false, false);


				#endregion Clean Items
			}
			catch (Exception ex)
			{
				// Failures in the lookup, dialog, clearing or navigation are logged as warnings
				// and not rethrown.
				PosLog.Warn($"OnCancelOrder", ex);
			}
			finally
			{
				try
				{
					// Wrapped separately so a failing restart cannot throw out of the finally
					// block.
					scanUpcTimer?.Start();
				}
				catch { }
			}
		}
		#endregion Cancel Methods
	}
}
