/*
 * Product picker shown inside a MudBlazor dialog. It loads the station settings, a page of
 * categories and a page of products, lets the user narrow the products by category and by first
 * letter, and closes the dialog with whichever product the user clicks. On initialization
 * FetchData reads the station's module type, loads the categories and then calls FetchProducts,
 * which builds the product query from the selected category, the selected letter and the module
 * type. Paging, letter filtering and category selection all change the shared models and selection
 * fields before fetching again, and each fetch ends by asking for a re-render.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Services;
using ShareLibrary;
using ShareServices.ClientServices;

namespace Pos.Components.Components
{
    /// <summary>
    /// The markup is built by hand in BuildRenderTree and the Render helpers, which read the same
    /// fields the fetch methods write. A re-render therefore reflects whatever model is current
    /// after each request.
    /// </summary>
    public class LookUpItem : ComponentBase, IDisposable
    {
        #region "Inject"

        [Inject] IDialogService dialogService { get; set; }

        [Inject] IConfiguration config { get; set; }

        [Inject] IJSRuntime jsRuntime { get; set; }

        [Inject] NavigationManager navigationManager { get; set; }

        [Inject] ILanguageContainerService languageContainerService { get; set; }

        [Inject] ISnackbar snackbar { get; set; }

        /// <summary>
        /// Supplied by the enclosing MudBlazor dialog. OnSubmit and OnCancel use it to close or
        /// cancel, so the component only completes its job when it is opened as a dialog.
        /// </summary>
        [CascadingParameter] IMudDialogInstance? MudDialog { get; set; }

        [Inject] IStationSettingsService? stationSettingsService { get; set; }
        /// <summary>
        /// Filled once by FetchData through the ??= assignment and then reused. Its ModuleType
        /// scopes both the category and the product queries.
        /// </summary>
        public StationSettingsTB? stationSettings { get; set; }

        [Inject] ICategoryService? categoryService { get; set; }
        /// <summary>
        /// The category whose Id matches this value is drawn in the dark color. Its Id becomes the
        /// ParentId of the product query, and null means products from all categories.
        /// </summary>
        public CategoryLightDTO? selectedCategory { get; set; } = null;
        /// <summary>
        /// Holds one of the Alphabet entries, or null for no letter filter. It is copied into the
        /// product query's Filter on every FetchProducts call.
        /// </summary>
        private string? selectedLetter {  get; set; }
        /// <summary>
        /// Request and result model in one object: it is sent to the category service and replaced
        /// by the response when that response has rows. A page size of 6 fills a single grid row at
        /// the md breakpoint, where each item takes 2 of 12 columns.
        /// </summary>
        public GenericModel<CategoryLightDTO> categoriesModel { get; set; } = new GenericModel<CategoryLightDTO> { PagAmt = 6 };

        [Inject] IProductService? productService { get; set; }
        public ProductLightDTO? selectedProduct { get; set; } = null;
        /// <summary>
        /// A page size of 24 gives four rows of six product cards at the md breakpoint. FetchData,
        /// FilterByLetter and OnSelectCategory set this to null, and FetchProducts then recreates
        /// it with the same page size.
        /// </summary>
        public GenericModel<ProductLightDTO> productModel { get; set; } = new GenericModel<ProductLightDTO> { PagAmt = 24 };

        #endregion "Parameters"

        #region "Properties"

        /// <summary>
        /// Set to true at the start of FetchProducts and back to false in its finally block.
        /// </summary>
        public bool isLoading { get; set; }

        #endregion "Properties"

        #region "Alphabet"

        /// <summary>
        /// Character codes 65 through 90, giving the 26 strings "A" to "Z". These are drawn as the
        /// letter filter buttons.
        /// </summary>
        private List<string> Alphabet { get; set; } = Enumerable.Range(65, 26).Select(c => ((char)c).ToString()).ToList();

        #endregion "Alphabet"

        #region "Overrides"

        protected override async Task OnInitializedAsync()
        {
            // Data is fetched before the base call, so the first useful render already has
            // categories and products. FetchData requests that render itself.
            await FetchData();
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        #endregion "Overrides"

        #region "Fetch"

        /// <summary>
        /// Full reload, used at startup and on every category page change. It clears both
        /// selections and drops the product model, so the products that follow are unfiltered by
        /// category. If the category response is empty or null, the previous category list is kept.
        /// </summary>
        private async Task FetchData()
        {
            try
            {
                selectedProduct = null;
                selectedCategory = null;

                // Setting this to null makes FetchProducts build a new request model. No page
                // index, error text or rows from the earlier product query carry over.
                productModel = null;

                GenericModel<CategoryLightDTO> response;

                // Only the first call asks the service for settings. Later calls reuse the cached
                // value unless it came back null.
                stationSettings ??= await stationSettingsService.GetFirstAsync();
                // The module type is written onto the request model before the search so the
                // service can scope categories to this station.
                categoriesModel.ModuleType = stationSettings?.ModuleType;

                response = await categoryService.SearchAllFrontAsync(categoriesModel);

                // A null response, null list or zero rows leaves categoriesModel as it was,
                // including the PagIdx already written by OnPagingChangeCategory.
                if (response?.Ldata?.Count > 0)
                {
                    categoriesModel = response;
                }

                // Products are always refetched after categories, even when the category search
                // returned nothing.
                await FetchProducts();
            }
            catch
            {

            }
            finally
            {
                // The re-render runs on success and on failure alike.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Moves the category strip to page pIndex and reloads everything through FetchData.
        /// Because &amp;&amp; binds tighter than ||, a negative index is always rejected, while the
        /// upper bound is checked only once PagesCount is known, that is above 0. Example: with
        /// PagesCount 3, index 3 returns early and index 2 proceeds; with PagesCount 0, any index
        /// of 0 or more proceeds.
        /// </summary>
        protected async Task OnPagingChangeCategory(int pIndex)
        {
            if (categoriesModel.PagesCount > 0 && categoriesModel.PagesCount <= pIndex || pIndex < 0)
                return;
            categoriesModel.PagIdx = pIndex;
            await FetchData();
        }

        /// <summary>
        /// Builds the product query from the current selection fields and the station's module
        /// type, then runs it. When rows come back, the response replaces the model. When none come
        /// back, the request model is kept, so its PagIdx and paging fields stay, and only its list
        /// is emptied, leaving the grid blank.
        /// </summary>
        protected async Task FetchProducts()
        {
            isLoading = true;
            try
            {
                selectedProduct = null;
                // Recreated here whenever a caller has nulled it. The page size of 24 matches the
                // field initializer.
                productModel ??= new GenericModel<ProductLightDTO> { PagAmt = 24 };
                // Clears any error text left on a reused model before the new search.
                productModel.ErrorMsg = null;
                // A null category id means no category filter.
                productModel.ParentId = selectedCategory?.Id;
                productModel.Filter = selectedLetter;
                productModel.ModuleType = stationSettings?.ModuleType;
                GenericModel<ProductLightDTO> response = await productService.SearchAllFrontAsync(productModel);
                if (response?.Ldata?.Count > 0)
                {
                    productModel = response;
                }
                else
                {
                    // A failed or empty search must not keep showing the previous rows. The ?.
                    // skips the call when the list itself is null.
                    productModel.Ldata?.Clear();
                }
            }
            catch
            {
            }
            finally
            {
                // The re-render is requested before isLoading is reset, so that render still sees
                // isLoading as true.
                await InvokeAsync(StateHasChanged);
                isLoading = false;
            }
        }

        /// <summary>
        /// Same bounds rule as the category pager: a negative index is always refused, and an index
        /// of PagesCount or more is refused once PagesCount is above 0. Example: with PagesCount 3
        /// and PagIdx 2, Next asks for index 3 and returns without fetching. Unlike FetchData, this
        /// keeps the current model, so its category and letter filters stay in place.
        /// </summary>
        protected async Task OnPagingChangeProduct(int pIndex)
        {
            try
            {
                if ((productModel.PagesCount > 0 && productModel.PagesCount <= pIndex) || pIndex < 0)
                    return;
                productModel.PagIdx = pIndex;
                await FetchProducts();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Toggles the letter filter. Clicking the letter that is already selected clears it, and
        /// any other letter replaces it. Nulling productModel first makes FetchProducts start a
        /// fresh query for the new filter.
        /// </summary>
        protected async Task FilterByLetter(string letter)
        {
            productModel = null;
            if (selectedLetter != null && selectedLetter == letter)
            {
                selectedLetter = null;
            }
            else
            {
                selectedLetter = letter;
            }

            await FetchProducts();
        }

        /// <summary>
        /// Toggles the category filter the same way. When the clicked category is == the current
        /// selection, the selection is cleared, so products from all categories return. The letter
        /// filter is left as it is.
        /// </summary>
        protected async Task OnSelectCategory(CategoryLightDTO category)
        {
            productModel = null;
            if (selectedCategory != null && selectedCategory == category)
            {
                selectedCategory = null;
            }
            else
            {
                selectedCategory = category;
            }

            await FetchProducts();
        }

        /// <summary>
        /// A single click both selects the product and closes the dialog through OnSubmit. The
        /// selected-product highlight in RenderProducts therefore only shows if the dialog stays
        /// open.
        /// </summary>
        protected async Task OnSelectProduct(ProductLightDTO product)
        {
            selectedProduct = product;
            if (selectedProduct != null)
            {
                OnSubmit();
            }
        }

        #endregion "Fetch"

        #region "OnSubmit"

        /// <summary>
        /// Returns the chosen product as an Ok dialog result to whoever opened the dialog. Nothing
        /// happens while no product is selected.
        /// </summary>
        void OnSubmit()
        {
            if (selectedProduct != null)
            {
                MudDialog.Close(DialogResult.Ok<ProductLightDTO>(selectedProduct));
            }
        }

        /// <summary>
        /// Closes the dialog as cancelled, with no product returned. It is wired to the Cancel
        /// button in RenderDialogActions.
        /// </summary>
        void OnCancel() => MudDialog.Cancel();

        #endregion "OnSubmit"

        #region "Dispose"

        public void Dispose()
        {
        }

        #endregion "Dispose"

        #region "Render"

        /// <summary>
        /// Inner SVG markup for the previous-page glyph, passed directly as the Icon of the pager
        /// buttons. NextIcon below plays the same role for the next-page buttons.
        /// </summary>
        private const string PreviousIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M2,12c0,5.52,4.48,10,10,10s10-4.48,10-10c0-5.52-4.48-10-10-10C6.48,2,2,6.48,2,12z M12,11l4,0v2l-4,0l0,3l-4-4l4-4L12,11 z\"/></g>";
        private const string NextIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M22,12c0-5.52-4.48-10-10-10S2,6.48,2,12c0,5.52,4.48,10,10,10S22,17.52,22,12z M12,13l-4,0v-2l4,0V8l4,4l-4,4V13z\"/></g>";

        /// <summary>
        /// Wraps everything in a MudDialog whose content and action slots are filled by
        /// RenderDialogContent and RenderDialogActions. The sequence numbers are fixed constants,
        /// unique across the helpers, so the renderer can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderDialogContent);
            builder.AddAttribute(141, "DialogActions", (RenderFragment)RenderDialogActions);
            builder.CloseComponent();
        }

        /// <summary>
        /// A container holds one card: its header is the category and letter navigation from
        /// RenderHeader, and its body is the product grid from RenderProducts.
        /// </summary>
        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(2);
            builder.AddComponentParameter(3, "Class", "ui-dialog-body");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudCard>(5);
                container.AddComponentParameter(6, "Outlined", false);
                container.AddComponentParameter(7, "Elevation", 0);
                container.AddAttribute(8, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(9);
                    card.AddAttribute(10, "CardHeaderContent", (RenderFragment)RenderHeader);
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(85);
                    card.AddAttribute(86, "ChildContent", (RenderFragment)RenderProducts);
                    card.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds two rows. The first is a previous button, the current page of category buttons
        /// and a next button. The second is the A to Z letter buttons, which wrap onto more lines
        /// when space runs out.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(11);
            builder.AddComponentParameter(12, "Row", true);
            builder.AddComponentParameter(13, "StretchItems", StretchItems.Middle);
            builder.AddComponentParameter(14, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(15, "Spacing", 2);
            builder.AddComponentParameter(16, "Class", "lookup-cat-nav");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(nav =>
            {
                nav.OpenComponent<MudPaper>(18);
                nav.AddAttribute(19, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudIconButton>(20);
                    paper.AddComponentParameter(21, "Icon", PreviousIcon);
                    paper.AddComponentParameter(22, "Variant", Variant.Text);
                    paper.AddComponentParameter(23, "Color", Color.Primary);
                    paper.AddComponentParameter(24, "Size", Size.Large);
                    // The previous button asks for PagIdx - 1. On the first page that becomes -1,
                    // which OnPagingChangeCategory rejects. The returned task is discarded, and
                    // errors inside FetchData are already caught there.
                    paper.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(e =>
                    {
                        if (categoriesModel != null)
                        {
                            _ = OnPagingChangeCategory(categoriesModel.PagIdx - 1);
                        }
                    })));
                    paper.CloseComponent();
                }));
                nav.CloseComponent();

                nav.OpenComponent<MudPaper>(27);
                nav.AddAttribute(28, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(29);
                    paper.AddComponentParameter(30, "Spacing", 1);
                    paper.AddAttribute(31, "ChildContent", (RenderFragment)(grid =>
                    {
                        if (categoriesModel?.Ldata?.Count > 0)
                        {
                            // Inside the loop, the same sequence numbers are reused on each pass.
                            // Each iteration is its own MudItem frame holding one button.
                            foreach (var item in categoriesModel.Ldata)
                            {
                                grid.OpenComponent<MudItem>(32);
                                // Column spans out of 12: two categories per row on extra-small
                                // screens, three on small and six from md upward.
                                grid.AddComponentParameter(33, "xs", 6);
                                grid.AddComponentParameter(34, "sm", 4);
                                grid.AddComponentParameter(35, "md", 2);
                                grid.AddComponentParameter(36, "Style", "display: flex;");
                                grid.AddAttribute(37, "ChildContent", (RenderFragment)(cell =>
                                {
                                    cell.OpenComponent<MudButton>(38);
                                    cell.AddComponentParameter(39, "Style", "min-height:50px;");
                                    cell.AddComponentParameter(40, "Variant", Variant.Filled);
                                    // Highlight is decided by Id, so a category from a reloaded
                                    // list is still marked when its Id equals the selection's Id.
                                    cell.AddComponentParameter(41, "Color", item.Id == selectedCategory?.Id ? Color.Dark : Color.Primary);
                                    cell.AddComponentParameter(42, "Size", Size.Large);
                                    cell.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnSelectCategory(item)));
                                    cell.AddComponentParameter(44, "FullWidth", true);
                                    cell.AddAttribute(45, "ChildContent", (RenderFragment)(button =>
                                    {
                                        button.OpenComponent<MudText>(46);
                                        button.AddComponentParameter(47, "Typo", Typo.button);
                                        button.AddComponentParameter(48, "Color", Color.Inherit);
                                        button.AddComponentParameter(49, "Align", Align.Center);
                                        button.AddAttribute(50, "ChildContent", (RenderFragment)(text => text.AddContent(51, item.Name)));
                                        button.CloseComponent();
                                    }));
                                    cell.CloseComponent();
                                }));
                                grid.CloseComponent();
                            }
                        }
                    }));
                    paper.CloseComponent();
                }));
                nav.CloseComponent();

                nav.OpenComponent<MudPaper>(53);
                nav.AddAttribute(54, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudIconButton>(55);
                    paper.AddComponentParameter(56, "Icon", NextIcon);
                    paper.AddComponentParameter(57, "Variant", Variant.Text);
                    paper.AddComponentParameter(58, "Color", Color.Primary);
                    paper.AddComponentParameter(59, "Size", Size.Large);
                    // The next button asks for PagIdx + 1. OnPagingChangeCategory refuses it when
                    // that index reaches PagesCount, once PagesCount is known.
                    paper.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnPagingChangeCategory(categoriesModel.PagIdx + 1)));
                    paper.CloseComponent();
                }));
                nav.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(62);
            builder.AddComponentParameter(63, "Row", true);
            builder.AddComponentParameter(64, "StretchItems", StretchItems.None);
            builder.AddComponentParameter(65, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(66, "Justify", Justify.Center);
            builder.AddComponentParameter(67, "Spacing", 1);
            builder.AddComponentParameter(68, "Wrap", Wrap.Wrap);
            builder.AddComponentParameter(69, "Class", "mt-1");
            builder.AddAttribute(70, "ChildContent", (RenderFragment)(letters =>
            {
                // One filled button per letter. The selected letter uses the dark color, and
                // clicking it again through FilterByLetter removes the filter.
                foreach (var letter in Alphabet)
                {
                    letters.OpenComponent<MudButton>(71);
                    letters.AddComponentParameter(72, "Style", "min-width: 40px;");
                    letters.AddComponentParameter(73, "Variant", Variant.Filled);
                    letters.AddComponentParameter(74, "Color", letter == selectedLetter ? Color.Dark : Color.Info);
                    letters.AddComponentParameter(75, "Size", Size.Large);
                    letters.AddComponentParameter(76, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => FilterByLetter(letter)));
                    letters.AddAttribute(77, "ChildContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<MudText>(78);
                        button.AddComponentParameter(79, "Typo", Typo.button);
                        button.AddComponentParameter(80, "Color", Color.Inherit);
                        button.AddComponentParameter(81, "Align", Align.Center);
                        button.AddAttribute(82, "ChildContent", (RenderFragment)(text => text.AddContent(83, letter)));
                        button.CloseComponent();
                    }));
                    letters.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// One card per product in the current productModel page, using the same 6, 4 and 2 column
        /// spans as the categories. Nothing is drawn when the model is null or the list is empty,
        /// which is what a cleared list produces after an empty search.
        /// </summary>
        private void RenderProducts(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(87);
            builder.AddComponentParameter(88, "Spacing", 1);
            builder.AddAttribute(89, "ChildContent", (RenderFragment)(grid =>
            {
                if (productModel?.Ldata?.Count > 0)
                {
                    foreach (var item in productModel.Ldata)
                    {
                        grid.OpenComponent<MudItem>(90);
                        grid.AddComponentParameter(91, "xs", 6);
                        grid.AddComponentParameter(92, "sm", 4);
                        grid.AddComponentParameter(93, "md", 2);
                        grid.AddComponentParameter(94, "Style", "display: flex;");
                        grid.AddAttribute(95, "ChildContent", (RenderFragment)(cell =>
                        {
                            cell.OpenComponent<MudLink>(96);
                            // Clicking anywhere on the card selects the product and closes the
                            // dialog, through OnSelectProduct.
                            cell.AddComponentParameter(97, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnSelectProduct(item)));
                            cell.AddComponentParameter(98, "Underline", Underline.None);
                            cell.AddComponentParameter(99, "Color", item.Id == selectedProduct?.Id ? Color.Dark : Color.Inherit);
                            cell.AddComponentParameter(100, "Style", "width:100%;");
                            cell.AddAttribute(101, "ChildContent", (RenderFragment)(link =>
                            {
                                link.OpenComponent<MudCard>(102);
                                link.AddComponentParameter(103, "Elevation", 0);
                                link.AddComponentParameter(104, "Outlined", true);
                                link.AddComponentParameter(105, "Style", "height: 100%; width: 100%; display: flex; flex-direction: column;");
                                link.AddAttribute(106, "ChildContent", (RenderFragment)(card =>
                                {
                                    card.OpenComponent<MudCardContent>(107);
                                    card.AddComponentParameter(108, "Style", "text-align:center;align-content:start;flex-grow: 0 !important;");
                                    card.AddComponentParameter(109, "Class", "pa-0 ma-0");
                                    card.AddAttribute(110, "ChildContent", (RenderFragment)(content =>
                                    {
                                        content.OpenComponent<MudImage>(111);
                                        // Shows the attachment's URL only when an attachment
                                        // exists and reports a picture. Otherwise a local
                                        // placeholder image is used.
                                        content.AddComponentParameter(112, "Src", item.Attachment != null && item.Attachment.HasPicture ? item.Attachment.FullUrl : "./img/no-image.jpg");
                                        content.AddComponentParameter(113, "Alt", "business");
                                        content.AddComponentParameter(114, "Fluid", true);
                                        content.AddComponentParameter(115, "Style", "height:clamp(90px,18vh,150px);");
                                        content.CloseComponent();
                                    }));
                                    card.CloseComponent();

                                    card.OpenComponent<MudCardActions>(117);
                                    card.AddComponentParameter(118, "Style", "text-align:center;");
                                    card.AddAttribute(119, "ChildContent", (RenderFragment)(actions =>
                                    {
                                        actions.OpenComponent<MudStack>(120);
                                        actions.AddComponentParameter(121, "Style", "width:100%");
                                        actions.AddComponentParameter(122, "Row", false);
                                        actions.AddComponentParameter(123, "StretchItems", StretchItems.Middle);
                                        actions.AddComponentParameter(124, "AlignItems", AlignItems.Center);
                                        actions.AddComponentParameter(125, "Justify", Justify.Center);
                                        actions.AddComponentParameter(126, "Spacing", 2);
                                        actions.AddAttribute(127, "ChildContent", (RenderFragment)(stack =>
                                        {
                                            stack.OpenComponent<MudText>(128);
                                            stack.AddComponentParameter(129, "Align", Align.Center);
                                            stack.AddComponentParameter(130, "Typo", Typo.body1);
                                            stack.AddComponentParameter(131, "Style", "font-weight:bold;");
                                            stack.AddAttribute(132, "ChildContent", (RenderFragment)(text => text.AddContent(133, item.Name)));
                                            stack.CloseComponent();

                                            stack.OpenComponent<MudText>(135);
                                            stack.AddComponentParameter(136, "Align", Align.Center);
                                            stack.AddComponentParameter(137, "Typo", Typo.body1);
                                            stack.AddComponentParameter(138, "Style", "font-weight:bold;");
                                            stack.AddAttribute(139, "ChildContent", (RenderFragment)(text =>
                                                text.AddContent(140, item.UnitPrice > 0 ? item.UnitPrice.ToString("C2") : item.CalculatePrice.ToString("C2"))));
                                            stack.CloseComponent();
                                        }));
                                        actions.CloseComponent();
                                    }));
                                    card.CloseComponent();
                                }));
                                link.CloseComponent();
                            }));
                            cell.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Action bar with three papers in one row: an empty spacer, the product pager in the
        /// middle and a right-aligned Cancel button.
        /// </summary>
        private void RenderDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(142);
            builder.AddComponentParameter(143, "Row", true);
            builder.AddComponentParameter(144, "StretchItems", StretchItems.Middle);
            builder.AddComponentParameter(145, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(146, "Spacing", 2);
            builder.AddAttribute(147, "ChildContent", (RenderFragment)(bar =>
            {
                bar.OpenComponent<MudPaper>(148);
                bar.AddComponentParameter(149, "Elevation", 0);
                bar.AddComponentParameter(150, "Square", true);
                bar.CloseComponent();

                bar.OpenComponent<MudPaper>(152);
                bar.AddComponentParameter(153, "Elevation", 0);
                bar.AddComponentParameter(154, "Square", true);
                bar.AddAttribute(155, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudStack>(156);
                    paper.AddComponentParameter(157, "Row", true);
                    paper.AddComponentParameter(158, "StretchItems", StretchItems.None);
                    paper.AddComponentParameter(159, "AlignItems", AlignItems.Center);
                    paper.AddComponentParameter(160, "Spacing", 2);
                    paper.AddComponentParameter(161, "Justify", Justify.Center);
                    paper.AddAttribute(162, "ChildContent", (RenderFragment)(pager =>
                    {
                        // The pager appears only once the product model reports at least one page,
                        // so it is hidden while productModel is null.
                        if (productModel?.PagesCount > 0)
                        {
                            pager.OpenComponent<MudIconButton>(163);
                            pager.AddComponentParameter(164, "Icon", PreviousIcon);
                            pager.AddComponentParameter(165, "Variant", Variant.Text);
                            pager.AddComponentParameter(166, "Color", Color.Primary);
                            pager.AddComponentParameter(167, "Size", Size.Large);
                            pager.AddComponentParameter(168, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(e =>
                            {
                                if (productModel != null)
                                {
                                    // Both pager buttons go through OnPagingChangeProduct, which
                                    // rejects indexes that fall outside the page range. The
                                    // returned task is discarded.
                                    _ = OnPagingChangeProduct(productModel.PagIdx - 1);
                                }
                            })));
                            pager.CloseComponent();

                            pager.OpenComponent<MudText>(170);
                            pager.AddComponentParameter(171, "Align", Align.Center);
                            pager.AddComponentParameter(172, "Typo", Typo.button);
                            pager.AddAttribute(173, "ChildContent", (RenderFragment)(text =>
                                text.AddContent(174, $"{productModel.PagIdx + 1} / {productModel?.PagesCount}")));
                            pager.CloseComponent();

                            pager.OpenComponent<MudIconButton>(176);
                            pager.AddComponentParameter(177, "Icon", NextIcon);
                            pager.AddComponentParameter(178, "Variant", Variant.Text);
                            pager.AddComponentParameter(179, "Color", Color.Primary);
                            pager.AddComponentParameter(180, "Size", Size.Large);
                            pager.AddComponentParameter(181, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(e =>
                            {
                                if (productModel != null)
                                {
                                    _ = OnPagingChangeProduct(productModel.PagIdx + 1);
                                }
                            })));
                            pager.CloseComponent();
                        }
                    }));
                    paper.CloseComponent();
                }));
                bar.CloseComponent();

                bar.OpenComponent<MudPaper>(183);
                bar.AddComponentParameter(184, "Elevation", 0);
                bar.AddComponentParameter(185, "Square", true);
                bar.AddAttribute(186, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenElement(187, "div");
                    paper.AddAttribute(188, "style", "text-align:right;");
                    paper.AddAttribute(189, "class", "ml-auto");
                    paper.OpenComponent<MudButton>(190);
                    paper.AddComponentParameter(191, "ButtonType", ButtonType.Button);
                    paper.AddComponentParameter(192, "Variant", Variant.Filled);
                    paper.AddComponentParameter(193, "Color", Color.Error);
                    paper.AddComponentParameter(194, "Size", Size.Large);
                    paper.AddComponentParameter(195, "Class", "ma-1");
                    paper.AddComponentParameter(196, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                    paper.AddAttribute(197, "ChildContent", (RenderFragment)(button =>
                        button.AddContent(198, languageContainerService.Keys["Cancel"])));
                    paper.CloseComponent();
                    paper.CloseElement();
                }));
                bar.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion "Render"
    }
}
