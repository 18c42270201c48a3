/*
 * Blazor dialog component that looks up a product by UPC, shows its details and a price that
 * depends on the station's module type, and returns the product to whoever opened it once the user
 * selects it. On initialization it reads the station's module type and starts a repeating
 * two-second timer that keeps refocusing the UPC field, so scanned input lands there. A UPC can
 * arrive in three ways: typed or scanned and submitted with the form, sent with the Scan button,
 * or entered in a numeric keyboard dialog. All three paths end in OnScanUpcProduct, which fetches
 * the product, clears the field and re-renders. The markup is built by hand in BuildRenderTree and
 * its helper fragments, and Dispose releases the timer.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.Enums;
using DBModel.Models;
using HardwareShared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Components.Layout;
using Pos.Helper;
using Pos.Services;
using ShareLibrary;
using ShareServices.ClientServices;
using System.Timers;

namespace Pos.Components.Components
{
    public class CheckProductPrice : ComponentBase, IDisposable
    {
        [Inject] private IJSRuntime jsRuntime { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private ILanguageContainerService languageContainerService { get; set; } = null!;
        [Inject] private ISnackbar snackbar { get; set; } = null!;
        [Inject] private Microsoft.Extensions.Configuration.IConfiguration config { get; set; } = null!;
        [Inject] private IDialogService dialogService { get; set; } = null!;

        /// <summary>
        /// Supplied by the hosting MudBlazor dialog, and OnSubmit and OnCancel close through it, so
        /// this component has to be opened as a dialog.
        /// </summary>
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;
        [Inject] private IProductService productService { get; set; } = null!;

        [Inject] private IStationSettingsService stationSettingsService { get; set; } = null!;
        /// <summary>
        /// Model bound to the EditForm and the UPC field. Only its Upc property is read or written
        /// here, and it is emptied after each lookup.
        /// </summary>
        private ScanCartModel cartDataModel { get; set; } = new ScanCartModel();

        /// <summary>
        /// Captured by BuildUpcField during rendering and null until that render has run, which is
        /// why every use checks for null first.
        /// </summary>
        private MudTextField<string>? scanUpcInput;
        /// <summary>
        /// Refocus timer. It is created in OnInitializedAsync, paused while the keyboard dialog is
        /// open and disposed in Dispose.
        /// </summary>
        private System.Timers.Timer? scanUpcTimer;

        /// <summary>
        /// SVG path markup passed as MudBlazor icon strings for the clear adornment, the keyboard
        /// button and the scan button.
        /// </summary>
        private const string ClearIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
        private const string KeyboardIcon = "<path d=\"M20 5H4c-1.1 0-1.99.9-1.99 2L2 17c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm-9 3h2v2h-2V8zm0 3h2v2h-2v-2zM8 8h2v2H8V8zm0 3h2v2H8v-2zm-1 2H5v-2h2v2zm0-3H5V8h2v2zm9 7H8v-2h8v2zm0-4h-2v-2h2v2zm0-3h-2V8h2v2zm3 3h-2v-2h2v2zm0-3h-2V8h2v2z\"/><path d=\"M0 0h24v24H0zm0 0h24v24H0z\" fill=\"none\"/>";
        private const string ScanIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M9.5,6.5v3h-3v-3H9.5 M11,5H5v6h6V5L11,5z M9.5,14.5v3h-3v-3H9.5 M11,13H5v6h6V13L11,13z M17.5,6.5v3h-3v-3H17.5 M19,5h-6v6 h6V5L19,5z M13,13h1.5v1.5H13V13z M14.5,14.5H16V16h-1.5V14.5z M16,13h1.5v1.5H16V13z M13,16h1.5v1.5H13V16z M14.5,17.5H16V19h-1.5 V17.5z M16,16h1.5v1.5H16V16z M17.5,14.5H19V16h-1.5V14.5z M17.5,17.5H19V19h-1.5V17.5z M22,7h-2V4h-3V2h5V7z M22,22v-5h-2v3h-3v2 H22z M2,22h5v-2H4v-3H2V22z M2,2v5h2V4h3V2H2z\"/>";

        #region details properties

        /// <summary>
        /// Last product returned by a lookup. BuildDialogContent shows the details card only while
        /// it is non-null, and OnSubmit returns it as the dialog result.
        /// </summary>
        public ProductDTO? selectedProduct { get; set; }
        /// <summary>
        /// Module type of the first station setting, or null when there is none. It is handed to
        /// the price calculation for every product shown.
        /// </summary>
        public LicenseModuleType? moduleType { get; set; }
        public bool isLoading { get; set; }

        #endregion

        protected override async Task OnInitializedAsync()
        {
            var stationSetting = await stationSettingsService.GetFirstAsync();
            moduleType = stationSetting?.ModuleType;
            // Fires every 2000 ms and keeps firing because AutoReset is true, so the field regains
            // focus repeatedly. Elapsed runs off the renderer's thread, which is why
            // FocusScanBoxItem goes through InvokeAsync.
            scanUpcTimer = new System.Timers.Timer(2000);
            scanUpcTimer.Elapsed += async (object? sender, ElapsedEventArgs args) => await FocusScanBoxItem();
            scanUpcTimer.AutoReset = true;
            scanUpcTimer.Enabled = true;
            // FetchData's only effect here is to request a re-render through InvokeAsync.
            await FetchData();
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        #region event

        /// <summary>
        /// The re-render sits in the finally block so it is requested whatever happens inside the
        /// try, and InvokeAsync runs it on the component's dispatcher.
        /// </summary>
        private async Task FetchData()
        {
            try
            {
            }
            finally
            {
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Called by the timer and after the field is cleared. It returns early while
        /// AppLifecycle.IsForeground is false, and it swallows any focus error so the repeating
        /// timer keeps going.
        /// </summary>
        private async Task FocusScanBoxItem()
        {
            if (!AppLifecycle.IsForeground) return;
            try
            {
                if (scanUpcInput is not null)
                {
                    await InvokeAsync(() => scanUpcInput.FocusAsync());
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Empties the bound UPC first so the next render shows a blank field, then blurs and
        /// refocuses the input so it is focused and empty for the next scan. Blur errors are
        /// ignored so the refocus still happens.
        /// </summary>
        private async Task CleanScanBoxItem()
        {
            cartDataModel.Upc = null;
            try
            {
                if (scanUpcInput is not null)
                {
                    await InvokeAsync(() => scanUpcInput.BlurAsync());
                }
            }
            catch
            {
                // ignored
            }

            await FocusScanBoxItem();
        }

        /// <summary>
        /// Shared lookup behind form submit, the Scan button and the keyboard dialog. A null or
        /// empty UPC returns without a lookup and leaves the previous product on screen. On success
        /// the result replaces selectedProduct, the field is cleared and the view re-renders. On an
        /// exception the message goes to a snackbar, and the field keeps the entered UPC because
        /// clearing only happens after the lookup. Because it is async void, no caller can await
        /// it.
        /// </summary>
        private async void OnScanUpcProduct()
        {
            try
            {
                if (string.IsNullOrEmpty(cartDataModel.Upc)) return;
                selectedProduct = await productService.GetByUpcAsync(cartDataModel.Upc);
                await CleanScanBoxItem();
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                snackbar.Add(ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Handler for the clear adornment. It only empties and refocuses the field and leaves
        /// selectedProduct as it is.
        /// </summary>
        public async Task OnClearUpc()
        {
            await CleanScanBoxItem();
        }

        /// <summary>
        /// Stops the timer first so its two-second refocus does not pull focus back to the UPC
        /// field while the keyboard dialog is open. The finally block restarts the timer on every
        /// exit, including cancel and errors.
        /// </summary>
        private async Task OnOpenKeyBoardNumber()
        {
            scanUpcTimer?.Stop();
            try
            {
                DialogParameters<NumericKeyboardDialog>? parameters = new DialogParameters<NumericKeyboardDialog>();

                // BackdropClick false means a click outside does not close the keyboard dialog, so
                // it ends only through its close button or its own result.
                var options = new DialogOptions()
                {
                    CloseButton = true, MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false
                };
                IDialogReference? dialog = await dialogService.ShowAsync<NumericKeyboardDialog>("KEYBOARD", parameters, options);
                DialogResult? result = await dialog.Result;
                // A cancelled dialog leaves here without a lookup, and the finally block still
                // restarts the timer.
                if (result?.Canceled == true) return;
                // The dialog's data is taken as the UPC string. OnScanUpcProduct is not awaited,
                // so the timer can restart before the lookup finishes.
                cartDataModel.Upc = (result!.Data as string)!;
                OnScanUpcProduct();
            }
            catch
            {
                // ignored
            }
            finally
            {
                scanUpcTimer?.Start();
            }
        }

        /// <summary>
        /// Closes the dialog with the product as its Ok data only after a successful lookup. With
        /// no product the Select button does nothing.
        /// </summary>
        private void OnSubmit()
        {
            if (selectedProduct != null) MudDialog.Close(DialogResult.Ok(selectedProduct));
        }

        /// <summary>
        /// Closes the dialog with a cancelled result, so the opener receives no product.
        /// </summary>
        private void OnCancel()
        {
            MudDialog.Cancel();
        }

        #endregion

        #region layout

        /// <summary>
        /// Renders a MudDialog whose content and actions slots are filled by BuildDialogContent and
        /// BuildDialogActions.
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
            builder.AddAttribute(1, "Class", "ui-dialog-body");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudCard>(0);
                container.AddAttribute(1, "Outlined", false);
                container.AddAttribute(2, "Elevation", 0);
                container.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(0);
                    card.AddAttribute(1, "Style", "text-align:center;");
                    card.AddAttribute(2, "CardHeaderContent", (RenderFragment)BuildScanForm);
                    card.CloseComponent();

                    // The details card is added only after a successful lookup. Its sequence
                    // number 3 is fixed in code, so the render diff matches it correctly across
                    // renders whether it is present or not.
                    if (selectedProduct != null)
                    {
                        card.OpenComponent<MudCardContent>(3);
                        card.AddAttribute(4, "ChildContent", (RenderFragment)BuildProductDetails);
                        card.CloseComponent();
                    }
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildScanForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            // Submitting the form, for example by pressing Enter in the field, runs the same
            // lookup as the Scan button. The EditContext argument is not used.
            builder.AddAttribute(1, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, OnScanUpcProduct));
            builder.AddAttribute(2, "Model", cartDataModel);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<MudGrid>(0);
                form.AddAttribute(1, "Spacing", 1);
                form.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(0);
                    grid.AddAttribute(1, "xs", 12);
                    grid.AddAttribute(2, "sm", 9);
                    grid.AddAttribute(3, "ChildContent", (RenderFragment)BuildUpcField);
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(4);
                    grid.AddAttribute(5, "xs", 12);
                    grid.AddAttribute(6, "sm", 3);
                    grid.AddAttribute(7, "ChildContent", (RenderFragment)BuildScanButtons);
                    grid.CloseComponent();
                }));
                form.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildUpcField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddAttribute(1, "Adornment", Adornment.End);
            builder.AddAttribute(2, "AdornmentIcon", ClearIcon);
            builder.AddAttribute(3, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearUpc));
            builder.AddAttribute(4, "Margin", Margin.Dense);
            builder.AddAttribute(5, "InputMode", PosInput.ScanInputMode);
            builder.AddAttribute(6, "Variant", Variant.Outlined);
            // For gives MudBlazor the model property for validation. The value itself travels
            // through Value and ValueChanged.
            builder.AddAttribute(7, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => cartDataModel.Upc));
            builder.AddAttribute(8, "Label", languageContainerService.Keys["Upc"]);
            builder.AddAttribute(9, "Placeholder", languageContainerService.Keys["ScanUpcProduct"]);
            builder.AddAttribute(10, "Value", cartDataModel.Upc);
            // Hand-written two-way binding: each change is written straight into
            // cartDataModel.Upc, which the lookup then reads.
            builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => cartDataModel.Upc = value));
            // Stores the rendered instance so the timer and CleanScanBoxItem can focus and blur
            // it.
            builder.AddComponentReferenceCapture(12, component => scanUpcInput = (MudTextField<string>)component);
            builder.CloseComponent();
        }

        private void BuildScanButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Row", true);
            builder.AddAttribute(2, "AlignItems", AlignItems.Center);
            builder.AddAttribute(3, "Spacing", 1);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudIconButton>(0);
                stack.AddAttribute(1, "Variant", Variant.Filled);
                stack.AddAttribute(2, "Size", Size.Large);
                stack.AddAttribute(3, "Color", Color.Warning);
                stack.AddAttribute(4, "Icon", KeyboardIcon);
                // Opens the numeric keyboard dialog as an alternative to scanning.
                stack.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOpenKeyBoardNumber));
                stack.CloseComponent();

                stack.OpenComponent<MudButton>(6);
                stack.AddAttribute(7, "Variant", Variant.Filled);
                stack.AddAttribute(8, "Size", Size.Large);
                stack.AddAttribute(9, "Color", Color.Warning);
                stack.AddAttribute(10, "StartIcon", ScanIcon);
                stack.AddAttribute(11, "Style", "flex:1 1 auto;");
                // Runs the same lookup as submitting the form.
                stack.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnScanUpcProduct));
                stack.AddAttribute(13, "ChildContent", (RenderFragment)(button => button.AddContent(0, languageContainerService.Keys["Scan"])));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildProductDetails(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Spacing", 2);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(details =>
            {
                // Safe to treat as non-null because this fragment is only added while
                // selectedProduct is set.
                var product = selectedProduct!;
                // The price comes from the shared helper, which is given both the product and the
                // station's module type.
                decimal price = ShareLibrary.Helper.GetCalculatePriceForModule(product, moduleType);

                BuildDetailRow(details, 0, "UPC:", product.Upc);
                BuildDetailRow(details, 1, "Name:", product.Name);
                BuildDetailRow(details, 2, "Description:", product.Description);
                // A price of zero or less is shown as empty. A positive one is formatted as
                // currency with two decimals in the current culture, so 12.5 shows as $12.50 under
                // en-US.
                BuildDetailRow(details, 3, "Price:", price > decimal.Zero ? price.ToString("C2") : "");
                // OnHand is passed as an object and rendered in its default string form.
                BuildDetailRow(details, 4, "Stock:", product.OnHand);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one bold label and value row. OpenRegion gives each call its own sequence space,
        /// so the fixed numbers 0 to 9 inside can repeat across all five rows without confusing the
        /// diff, as long as each caller passes a different sequence.
        /// </summary>
        private static void BuildDetailRow(RenderTreeBuilder builder, int sequence, string label, object? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Row", true);
            builder.AddAttribute(2, "AlignItems", AlignItems.Stretch);
            builder.AddAttribute(3, "Spacing", 1);
            builder.AddAttribute(4, "Justify", Justify.SpaceBetween);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudText>(0);
                row.AddAttribute(1, "Align", Align.Start);
                row.AddAttribute(2, "Typo", Typo.subtitle1);
                row.AddAttribute(3, "Style", " font-weight:bold;");
                row.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, label)));
                row.CloseComponent();

                row.OpenComponent<MudText>(5);
                row.AddAttribute(6, "Align", Align.End);
                row.AddAttribute(7, "Typo", Typo.subtitle1);
                row.AddAttribute(8, "Style", " font-weight:bold;");
                row.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(0, value)));
                row.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The actions bar is a row of three papers. StretchItems.Middle lets the middle paper take
        /// the spare width, which pushes the last paper, holding the Cancel and Select buttons, to
        /// the right edge.
        /// </summary>
        private void BuildDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Row", true);
            builder.AddAttribute(2, "StretchItems", StretchItems.Middle);
            builder.AddAttribute(3, "AlignItems", AlignItems.Center);
            builder.AddAttribute(4, "Spacing", 2);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudPaper>(0);
                actions.AddAttribute(1, "Elevation", 0);
                actions.AddAttribute(2, "Square", true);
                actions.CloseComponent();

                actions.OpenComponent<MudPaper>(3);
                actions.AddAttribute(4, "Elevation", 0);
                actions.AddAttribute(5, "Square", true);
                actions.AddAttribute(6, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudStack>(0);
                    paper.AddAttribute(1, "Row", true);
                    paper.AddAttribute(2, "StretchItems", StretchItems.None);
                    paper.AddAttribute(3, "AlignItems", AlignItems.Center);
                    paper.AddAttribute(4, "Spacing", 2);
                    paper.AddAttribute(5, "Justify", Justify.Center);
                    paper.CloseComponent();
                }));
                actions.CloseComponent();

                actions.OpenComponent<MudPaper>(7);
                actions.AddAttribute(8, "Elevation", 0);
                actions.AddAttribute(9, "Square", true);
                actions.AddAttribute(10, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenElement(0, "div");
                    paper.AddAttribute(1, "style", "text-align:right;");
                    paper.AddAttribute(2, "class", "ml-auto");

                    paper.OpenComponent<MudButton>(3);
                    paper.AddAttribute(4, "ButtonType", ButtonType.Button);
                    paper.AddAttribute(5, "Variant", Variant.Filled);
                    paper.AddAttribute(6, "Color", Color.Error);
                    paper.AddAttribute(7, "Size", Size.Large);
                    paper.AddAttribute(8, "Class", "ma-1");
                    paper.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                    paper.AddAttribute(10, "ChildContent", (RenderFragment)(button => button.AddContent(0, languageContainerService.Keys["Cancel"])));
                    paper.CloseComponent();

                    paper.OpenComponent<MudButton>(11);
                    paper.AddAttribute(12, "ButtonType", ButtonType.Button);
                    paper.AddAttribute(13, "Variant", Variant.Filled);
                    paper.AddAttribute(14, "Color", Color.Dark);
                    paper.AddAttribute(15, "Size", Size.Large);
                    paper.AddAttribute(16, "Class", "ma-1");
                    paper.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmit));
                    paper.AddAttribute(18, "ChildContent", (RenderFragment)(button => button.AddContent(0, languageContainerService.Keys["Select"])));
                    paper.CloseComponent();

                    paper.CloseElement();
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion

        /// <summary>
        /// Releases the refocus timer when the component is removed, so it stops calling
        /// FocusScanBoxItem on a component that is gone.
        /// </summary>
        public void Dispose()
        {
            scanUpcTimer?.Stop();  // Stop before disposing
            scanUpcTimer?.Dispose();
        }
    }
}
