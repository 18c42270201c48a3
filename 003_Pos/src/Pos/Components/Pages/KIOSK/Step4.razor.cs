/*
 * Kiosk checkout step that lets the customer keep shopping, cancel, or go on to phone number entry
 * as a signed-in customer or a guest. Both onward paths save the shared cart and keep the returned
 * copy before navigating.
 */
using Blazored.FluentValidation;
using DBModel;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Components.Layout.KIOSK;
using Pos.Services;
using ShareLibrary;
using ShareServices.ClientServices;

namespace Pos.Components.Pages.KIOSK
{
    [Layout(typeof(MainLayout))]
    [Route("/kiosk/step4")]
    public partial class Step4 : ComponentBase, IDisposable
    {
        [Inject] IShoppingCartLocalService shoppingService { get; set; } = default!;
        [Inject] private IOrderService orderService { get; set; } = default!;

        private FluentValidationValidator? _fluentValidation;

        protected override async Task OnInitializedAsync()
        {
            // Initialization does not await FetchData, which repaints the page itself when it
            // finishes.
            _ = FetchData();
            base.OnInitialized();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
        }
        private async Task FetchData()
        {
            try
            {
            }
            finally
            {
                // InvokeAsync runs the re-render on the renderer's context, since FetchData may
                // finish after initialization has returned.
                await InvokeAsync(StateHasChanged);
            }
        }
        public void Dispose()
        {
        }
        private async Task OnKeepShopping() => navigationManager.NavigateTo($"./kiosk/step2", false, false);
        protected async Task OnCancelOrder()
        {
            // The cart is deleted before navigating so the kiosk start page begins with no
            // leftover items.
            await shoppingService.DeleteShoppingCartAsync();

            navigationManager.NavigateTo($"./kiosk", false, false);
        }
        protected async Task OnSignIn()
        {
            shoppingService.myShoppingCart = await shoppingService.UpdateShoppingCartAsync(shoppingService.myShoppingCart);

            navigationManager.NavigateTo($"./kiosk/phonenumber", false, false);
        }
        protected async Task OnGuest()
        {
            // Guest orders are marked only by this first name, which the update below saves.
            shoppingService.myShoppingCart.Order.DeliveryPerson.FirstName = "Guest";

            shoppingService.myShoppingCart = await shoppingService.UpdateShoppingCartAsync(shoppingService.myShoppingCart);

            navigationManager.NavigateTo($"./kiosk/phonenumber", false, false);
        }
    }
}
