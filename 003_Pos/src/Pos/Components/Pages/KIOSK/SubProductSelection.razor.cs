/*
 * Handles one sub-product choice of a kiosk order, working on the SubProductSelectedDTO the parent
 * passes in. On initialization it ensures a sub-product is selected and that the list holds that
 * selected object. Each modifier click is checked against its group's limit, then reported to the
 * parent through OnUpdateOrderItem.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using System.Linq;
using System.Net.NetworkInformation;

namespace Pos.Components.Pages.KIOSK
{
    public partial class SubProductSelection : ComponentBase
    {
        [Inject] private IDialogService dialogService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        ILanguageContainerService languageContainerService { get; set; }
        [Inject]
        ISnackbar snackbar { get; set; }
        [Inject]
        Microsoft.Extensions.Configuration.IConfiguration config { get; set; }
    
        [Parameter]
        public EventCallback OnUpdateOrderItem { get; set; }
        [Parameter]
        public SubProductSelectedDTO data { get; set; }
        [Parameter]
        public int dataIdx { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await FetchData();
            base.OnInitialized();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            
        }
        private async Task FetchData()
        {
            try
            {
                if(data != null)
                {
                    // With no prior choice the first sub-product becomes the selection; an empty
                    // SubProducts list throws here, and the catch ends the step.
                    data.SelectedSubProduct = data.SelectedSubProduct != null ? data.SelectedSubProduct : data.SubProducts[0];
                    var position = data.SubProducts.FindIndex(x => x.SubProductId == data.SelectedSubProduct?.SubProductId);
                   if(position >= 0)
                    {
                        // Replaces the list entry with the same id by the SelectedSubProduct
                        // instance, so list and selection share one object at that position.
                        data.SubProducts.RemoveAt(position);
                        data.SubProducts.Insert(position, data.SelectedSubProduct);
                    }
                }
            }
            catch(Exception ex)
            {
                
            }
            finally
            {
                // Runs after a failure too, so the component still re-renders.
                await InvokeAsync(StateHasChanged);
            }
            
        }
        protected async Task UpdateOrderItem()
        {
            try
            {
               
                await OnUpdateOrderItem.InvokeAsync();
            }
            catch(Exception ex)
            {

            }
        }

        protected async Task ModifierSelection(ProductModifiersGroupDTO group,ModifierCustomDTO mod)
        {
            try
            {
                // A MaxToSelect of zero or less means no limit, and deselecting a modifier skips
                // the check.
                if(group.ModifiersGroup.MaxToSelect > 0 && mod.Selected)
                {
                    // The new choice is already counted: with MaxToSelect 2 and three selected, 2
                    // < 3, so it is turned back off.
                    if(group.ModifiersGroup.MaxToSelect < group.ModifiersGroup.CustomModifiers.Where(x => x.Selected).Count())
                    {
                        mod.Selected = false;
                        snackbar.Add($"{languageContainerService.Keys["MaxAmtToSelectError"]} {group.ModifiersGroup.MaxToSelect} items", Severity.Error);
                    }
                }
                // The parent is notified whether or not the choice was reverted.
                await UpdateOrderItem();
               
            }
            catch
            {
               
            }
        }
    }
}
