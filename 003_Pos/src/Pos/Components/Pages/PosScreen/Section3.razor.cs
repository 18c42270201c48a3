/*
 * Renders a grid of POS buttons for one button section, loaded from the injected button function
 * service. On initialization, FetchData builds a search request tagged with the section type and
 * asks for all entries in one page. It replaces the model with the reply when that reply is
 * non-null, then requests a rerender. BuildRenderTree lays out each loaded entry as a grid item
 * holding a coloured button with an upper-cased label. A click hands that entry's DTO to the
 * parent through OnButtonClick.
 */
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using ShareServices.ClientServices;
namespace Pos.Components.Pages.PosScreen
{
    public class Section3 : ComponentBase, IDisposable
    {
        [Parameter]public EventCallback<ButtonFunctionDTO> OnButtonClick { get; set; }
        /// <summary>
        /// Defaults to Section3. A parent can pass another section, which FetchData sends as the
        /// search filter.
        /// </summary>
        [Parameter] public BtnSectionType BtnSectionType { get; set; } = BtnSectionType.Section3;
        [Inject] private ShareServices.ClientServices.IButtonFunctionService service { get; set; } = default!;
        [Inject] private IDialogService dialogService { get; set; } = default!;
        [Inject] private IJSRuntime jsRuntime { get; set; } = default!;
        [Inject] private NavigationManager navigationManager { get; set; } = default!;
        [Inject] private AKSoftware.Localization.MultiLanguages.ILanguageContainerService languageContainerService { get; set; } = default!;
        [Inject] private ISnackbar snackbar { get; set; } = default!;
        [Inject] private IConfiguration config { get; set; } = default!;
        /// <summary>
        /// Serves first as the search request and then, after a non-null reply, as the result whose
        /// Ldata drives rendering.
        /// </summary>
        private GenericModel<ButtonFunctionDTO> model { get; set; } = new();
        private ButtonFunctionDTO editModel { get; set; } = new();
        protected async override Task OnInitializedAsync()
        {
            FetchData();
            await base.OnInitializedAsync();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }
        protected async Task FetchData()
        {
            try
            {
                //Fetch Data
                model.Reload = false;
                model.ErrorMsg = null;
                model.Data = new();
                // Setting the page amount to int.MaxValue requests every button of the section at
                // once, so the grid never pages.
                model.PagAmt = int.MaxValue;
                model.BtnSectionType = BtnSectionType;
                var result = await service.SearchAsync(model);
                // On a null reply the request model stays in place, so Ldata keeps whatever it
                // held before.
                if (result is not null) model = result;
            }
            catch { }
            finally
            {
                // Runs in finally so the component rerenders whether the search returned or threw.
                await InvokeAsync(StateHasChanged);
            }
        }
        private async Task OnSelect(ButtonFunctionDTO data)
        {
            // Forwards the clicked button's DTO to the parent's handler.
            OnButtonClick.InvokeAsync(data);
        }
        public void Dispose()
        {
        }
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The null-conditional chain means a null model, a null Ldata or an empty list renders
            // nothing at all.
            if (model?.Ldata?.Count > 0)
            {
                foreach (var button in model.Ldata)
                {
                    builder.OpenComponent<MudItem>(0);
                    // On the 12-column grid, xs 6, sm 4 and md 3 give 2, 3 and 4 buttons per row
                    // as the screen widens.
                    builder.AddComponentParameter(1, "xs", 6);
                    builder.AddComponentParameter(2, "sm", 4);
                    builder.AddComponentParameter(3, "md", 3);
                    builder.AddAttribute(4, "ChildContent", (RenderFragment)(itemContent =>
                    {
                        itemContent.OpenComponent<MudButton>(5);
                        itemContent.AddComponentParameter(6, "Variant", Variant.Filled);
                        itemContent.AddComponentParameter(7, "Size", Size.Large);
                        itemContent.AddComponentParameter(8, "Color", Color.Warning);
                        itemContent.AddComponentParameter(9, "Class", "pos-btn bg-orange-500");
                        // The lambda captures the foreach variable, which is fresh on each
                        // iteration, so every button reports its own DTO.
                        itemContent.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSelect(button)));
                        // This inline style takes precedence over the Warning colour and the
                        // orange class, using each button's own BgColor and TxColor.
                        itemContent.AddComponentParameter(11, "Style", $"background-color: {button.BgColor}; width: 100%;color: {button.TxColor};");
                        itemContent.AddAttribute(12, "ChildContent", (RenderFragment)(buttonContent =>
                        {
                            buttonContent.OpenComponent<MudText>(13);
                            buttonContent.AddComponentParameter(14, "Align", Align.Center);
                            buttonContent.AddComponentParameter(15, "Typo", Typo.button);
                            buttonContent.AddComponentParameter(16, "Style", "font-weight:bold;text-align:center;line-height: initial;color: " + button.TxColor + ";");
                            buttonContent.AddAttribute(17, "ChildContent", (RenderFragment)(textContent =>
                            {
                                // Label must be non-null here because ToUpper is called on it. The
                                // text is upper-cased with the current culture.
                                textContent.AddContent(18, button.Label.ToUpper());
                            }));
                            buttonContent.CloseComponent();
                        }));
                        itemContent.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
        }
    }

}
