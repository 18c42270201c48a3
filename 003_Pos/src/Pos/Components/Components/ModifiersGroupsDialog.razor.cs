/*
 * Presents one product's modifier group as a dialog of picture cards, lets the user select
 * modifiers and quantities, and returns the group to the caller. Each selection change is written
 * directly onto the ModifierCustomDTO objects inside the ProductModifiersGroup parameter, so the
 * rendered cards and the returned result read the same shared state. Initialization clears every
 * selection first, so the dialog always opens with nothing chosen. Card clicks go through
 * OnSelectModifier, which applies the group's single-select, maximum-count and prompt-quantity
 * rules. The action bar ends the dialog through OnSubmit (with a required-selection check),
 * OnNone, OnCancel, or resets it with OnClear.
 */
using AKSoftware.Localization.MultiLanguages;
using Blazored.LocalStorage;
using DBModel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Components.Components;
using ShareServices;
using System.Diagnostics.CodeAnalysis;

namespace Pos.Components.Components
{
    /// <summary>
    /// Markup is built by hand in BuildRenderTree, and every event handler is bound through
    /// EventCallback with this component as receiver, so Blazor re-renders after each handler
    /// finishes.
    /// </summary>
    public class ModifiersGroupsDialog : ComponentBase, IDisposable
    {
        /// <summary>
        /// Supplied by the hosting MudBlazor dialog; OnSubmit and OnCancel end the dialog through
        /// it, so the component only works when opened through the dialog service.
        /// </summary>
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// The group being edited; its ModifiersGroup settings (MultiSelect, MaxToSelect,
        /// PromptQty, Required) drive the selection rules, and its CustomModifiers hold the
        /// per-modifier Selected and Qty flags that this dialog mutates.
        /// </summary>
        [Parameter]
        public ProductModifiersGroupDTO ProductModifiersGroup { get; set; }

        [Inject]
        IDialogService dialogService { get; set; }

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        private ILanguageContainerService languageContainerService { get; set; }

        [Inject]
        private ISnackbar snackbar { get; set; }

        [Inject]
        private IConfiguration config { get; set; }

        /// <summary>
        /// FetchData runs before the first render, so the initial card grid already shows the
        /// cleared state.
        /// </summary>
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
        /// Resets the group to no selections and then asks for a render.
        /// </summary>
        async Task FetchData()
        {
            try
            {
                // Clears Selected and Qty on every modifier, discarding whatever selection the
                // passed-in object carried from earlier use.
                await OnClear();
            }
            catch
            {
            }
            finally
            {
                // Runs in the finally block, so a render is requested whether or not clearing
                // succeeded.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Toggles one modifier when its card is clicked. Deselecting simply leaves Selected false
        /// and Qty 0. Selecting enforces the group rules in order: the maximum count for
        /// multi-select groups, or clearing the others for single-select groups, then the default
        /// quantity of 1, then an optional quantity prompt. Cancelling the prompt undoes the
        /// selection.
        /// </summary>
        public async Task OnSelectModifier(ModifierCustomDTO mod)
        {
            // Quantity is zeroed before the toggle so that a deselected modifier always ends with
            // Qty 0.
            mod.Qty = 0;
            //MAKE INVERSE
            mod.Selected = !mod.Selected;
            // From here on the modifier has just become selected; the deselect path needs no
            // further work.
            if (mod.Selected == true)
            {
                // Multi-select groups keep the other selections and only check the limit; a
                // MaxToSelect of 0 or less means no limit.
                if (ProductModifiersGroup.ModifiersGroup.MultiSelect)
                {
                    //LIMIT IF NECESSARY
                    if (ProductModifiersGroup.ModifiersGroup.MaxToSelect > 0)
                    {
                        // The count already includes the modifier just toggled on. For example,
                        // with MaxToSelect 2 and two modifiers already selected, the count is 3 >
                        // 2, so the new selection is rolled back and the method exits without
                        // prompting.
                        if (ProductModifiersGroup.ModifiersGroup.CustomModifiers.Count(x => x.Selected) > ProductModifiersGroup.ModifiersGroup.MaxToSelect)
                        {
                            mod.Qty = 0;
                            mod.Selected = false;
                            //EXIT
                            return;
                        }
                    }
                }
                else//ONLY ONE CAN BE SELECTED
                {
                    //CLEAR ALL
                    await OnClear();
                }

                // Needed after the single-select branch, because OnClear also cleared this
                // modifier's Selected flag along with all the others.
                mod.Selected = true;
                // A selected modifier always has at least quantity 1 unless the quantity prompt is
                // cancelled.
                mod.Qty = 1;//DEFAULT WHEN SELECTED

                // When the group asks for a quantity, a ChangeQtyDialog is opened on top of this
                // dialog and awaited before the method returns.
                if (ProductModifiersGroup.ModifiersGroup.PromptQty)
                {
                    DialogParameters<ChangeQtyDialog> parameters = new DialogParameters<ChangeQtyDialog>();
                    DialogOptions options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false };

                    // Awaiting dialog.Result suspends the method until the quantity dialog closes.
                    var dialog = await dialogService.ShowAsync<ChangeQtyDialog>($"ENTER QUANTITY", parameters, options);
                    var result = await dialog.Result;

                    //IF CANCEL
                    if (result?.Canceled == true)
                    {
                        // A cancelled quantity prompt undoes the whole selection, not just the
                        // quantity.
                        mod.Qty = 0;
                        mod.Selected = false;
                        //EXIT
                        return;
                    }

                    // The unboxing cast needs the quantity dialog to return its value as a boxed
                    // decimal.
                    decimal value = (decimal)result.Data;

                    // A zero or negative entry is ignored, and the default quantity of 1 stays.
                    if (value > 0)
                    {
                        // The cast to int truncates fractions, for example 2.9 becomes 2.
                        mod.Qty = (int)value;//ASIGN VALUE
                        // Caps the quantity at MaxQty when MaxQty is positive. For example, with
                        // MaxQty 5 an entry of 7 gives 5, while with MaxQty 0 any entry is kept.
                        mod.Qty = mod.MaxQty > 0 && mod.Qty >= mod.MaxQty ? mod.MaxQty : mod.Qty;
                    }
                }
            }
        }

        /// <summary>
        /// Resets every modifier in the group to unselected with quantity 0. It is used by
        /// initialization, single-select, None and Cancel, and directly by the Clear button. The
        /// null-conditional guard makes it a no-op when the group, its ModifiersGroup or its list
        /// is missing or empty.
        /// </summary>
        public async Task OnClear()
        {
            if (ProductModifiersGroup?.ModifiersGroup?.CustomModifiers?.Count > 0)
            {
                foreach (ModifierCustomDTO mod in ProductModifiersGroup.ModifiersGroup.CustomModifiers)
                {
                    mod.Selected = false;
                    mod.Qty = 0;
                }
            }
        }

        /// <summary>
        /// Closes the dialog with an Ok result carrying the edited group, unless the group is
        /// Required and nothing is selected. In that case it shows a warning and leaves this dialog
        /// open so the user can still choose.
        /// </summary>
        public async Task OnSubmit()
        {
            // Only groups flagged Required are validated; optional groups can be submitted with no
            // selection.
            if (ProductModifiersGroup.ModifiersGroup.Required == true)
            {
                //Validate selected modifier is required
                if (ProductModifiersGroup.ModifiersGroup.CustomModifiers.Where(x => x.Selected == true).Count() <= 0)
                {
                    //Show info
                    DialogParameters<InfoDialog> parameters = new DialogParameters<InfoDialog>();
                    // The message text is a fixed string, while the button label comes from the
                    // language container.
                    parameters.Add(x => x.ContentText, "Modifier selection is required");
                    parameters.Add(x => x.ButtonText, languageContainerService.Keys["Accept"]);
                    parameters.Add(x => x.Color, MudBlazor.Color.Warning);
                    DialogOptions options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false };
                    //Open dialog
                    var dialog = await dialogService.ShowAsync<InfoDialog>($"Information", parameters, options);
                    // Waits for the information dialog to close before returning; its result is
                    // not used to decide anything.
                    var result = (await dialog.Result)?.Canceled;

                    // Returning without calling Close keeps the modifier dialog open.
                    return;
                }
            }

            // The returned data is the same ProductModifiersGroup parameter, whose modifiers now
            // carry the chosen Selected and Qty values.
            MudDialog.Close(DialogResult.Ok(ProductModifiersGroup));
        }

        /// <summary>
        /// Clears and then submits, so an optional group closes with no modifiers selected. For a
        /// Required group the submit check fails, and the warning appears with the dialog left
        /// open.
        /// </summary>
        private async Task OnNone()
        {
            await OnClear();
            await OnSubmit();
        }
        /// <summary>
        /// Clearing before Cancel leaves the shared group object with no selections, so the caller
        /// never sees partial choices made in a cancelled dialog.
        /// </summary>
        private async Task OnCancel()
        {
            await OnClear();
            MudDialog.Cancel();
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// Builds the dialog tree by hand: a content area with a responsive grid of one card per
        /// modifier, and an action row of buttons. The sequence numbers are fixed constants; inside
        /// the foreach the same numbers repeat for each modifier, which Blazor's diffing accepts
        /// inside a loop.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Everything is wrapped in a MudDialog, whose DialogContent and DialogActions
            // fragments are filled below.
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudContainer>(2);
                content.AddComponentParameter(3, "Class", "ui-dialog-body");
                content.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<MudCard>(5);
                    container.AddComponentParameter(6, "Outlined", false);
                    container.AddComponentParameter(7, "Elevation", 0);
                    container.AddAttribute(8, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<MudCardContent>(9);
                        card.AddAttribute(10, "ChildContent", (RenderFragment)(cardContent =>
                        {
                            cardContent.OpenComponent<MudGrid>(11);
                            cardContent.AddComponentParameter(12, "Spacing", 1);
                            cardContent.AddAttribute(13, "ChildContent", (RenderFragment)(grid =>
                            {
                                // With no group, no ModifiersGroup or an empty list, the grid
                                // renders empty and only the action buttons remain.
                                if (ProductModifiersGroup?.ModifiersGroup?.CustomModifiers?.Count > 0)
                                {
                                    foreach (ModifierCustomDTO item in ProductModifiersGroup.ModifiersGroup.CustomModifiers)
                                    {
                                        grid.OpenComponent<MudItem>(14);
                                        grid.AddComponentParameter(15, "xs", 4);
                                        grid.AddComponentParameter(16, "sm", 3);
                                        grid.AddComponentParameter(17, "md", 2);
                                        grid.AddComponentParameter(18, "Style", "display: flex;");
                                        grid.AddAttribute(19, "ChildContent", (RenderFragment)(gridItem =>
                                        {
                                            gridItem.OpenComponent<MudLink>(20);
                                            // The lambda captures the loop variable item, so each
                                            // card toggles its own modifier.
                                            gridItem.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnSelectModifier(item)));
                                            gridItem.AddComponentParameter(22, "Underline", Underline.None);
                                            gridItem.AddComponentParameter(23, "Color", MudBlazor.Color.Inherit);
                                            gridItem.AddComponentParameter(24, "Style", "width:100%;");
                                            gridItem.AddAttribute(25, "ChildContent", (RenderFragment)(link =>
                                            {
                                                link.OpenComponent<MudCard>(26);
                                                link.AddComponentParameter(27, "Elevation", 0);
                                                link.AddComponentParameter(28, "Outlined", true);
                                                link.AddComponentParameter(29, "Style", "height: 100%; width: 100%; display: flex; flex-direction: column;");
                                                // The selected CSS class is how the current
                                                // selection state is shown on each card.
                                                link.AddComponentParameter(30, "Class", item.Selected ? "selected" : "");
                                                link.AddAttribute(31, "ChildContent", (RenderFragment)(itemCard =>
                                                {
                                                    itemCard.OpenComponent<MudCardContent>(32);
                                                    itemCard.AddComponentParameter(33, "Style", "text-align:center;align-content:start;flex-grow: 0 !important;");
                                                    itemCard.AddComponentParameter(34, "Class", "pa-0 ma-0");
                                                    itemCard.AddAttribute(35, "ChildContent", (RenderFragment)(imageContent =>
                                                    {
                                                        imageContent.OpenComponent<MudImage>(36);
                                                        // A placeholder image is used when the modifier has
                                                        // no attachment or its attachment reports no
                                                        // picture.
                                                        imageContent.AddComponentParameter(37, "Src", item.Modifier.Attachment != null && item.Modifier.Attachment.HasPicture ? item.Modifier.Attachment.FullUrl : "./img/no-image.jpg");
                                                        imageContent.AddComponentParameter(38, "Alt", "business");
                                                        imageContent.AddComponentParameter(39, "Fluid", true);
                                                        imageContent.AddComponentParameter(40, "Style", "height:clamp(90px,18vh,150px);");
                                                        imageContent.CloseComponent();
                                                    }));
                                                    itemCard.CloseComponent();

                                                    itemCard.OpenComponent<MudCardActions>(42);
                                                    itemCard.AddComponentParameter(43, "Style", "text-align:center;");
                                                    itemCard.AddAttribute(44, "ChildContent", (RenderFragment)(actions =>
                                                    {
                                                        actions.OpenComponent<MudStack>(45);
                                                        actions.AddComponentParameter(46, "Style", "width:100%");
                                                        actions.AddComponentParameter(47, "Row", false);
                                                        // Nullable enum casts match the parameter types that
                                                        // MudStack expects for these settings.
                                                        actions.AddComponentParameter(48, "StretchItems", (StretchItems?)StretchItems.Middle);
                                                        actions.AddComponentParameter(49, "AlignItems", (AlignItems?)AlignItems.Center);
                                                        actions.AddComponentParameter(50, "Justify", (Justify?)Justify.Center);
                                                        actions.AddComponentParameter(51, "Spacing", 2);
                                                        actions.AddAttribute(52, "ChildContent", (RenderFragment)(stack =>
                                                        {
                                                            stack.OpenComponent<MudText>(53);
                                                            stack.AddComponentParameter(54, "Align", Align.Center);
                                                            stack.AddComponentParameter(55, "Typo", Typo.body1);
                                                            stack.AddComponentParameter(56, "Style", "font-weight:bold;");
                                                            stack.AddAttribute(57, "ChildContent", (RenderFragment)(nameText =>
                                                            {
                                                                nameText.AddContent(58, item.Modifier?.Name ?? "");
                                                            }));
                                                            stack.CloseComponent();

                                                            stack.OpenComponent<MudText>(60);
                                                            stack.AddComponentParameter(61, "Align", Align.Center);
                                                            stack.AddComponentParameter(62, "Typo", Typo.body1);
                                                            stack.AddComponentParameter(63, "Style", "font-weight:bold;");
                                                            stack.AddAttribute(64, "ChildContent", (RenderFragment)(priceText =>
                                                            {
                                                                // Quantity is prefixed only when positive, and the
                                                                // price is formatted as currency in the current
                                                                // culture. For example, Qty 2 and Price 1.5 display
                                                                // as 2x followed by the price, such as $1.50 under a
                                                                // US culture; with Qty 0 only the price shows.
                                                                priceText.AddContent(65, (item.Qty > 0 ? $"{item.Qty}x" : "") + item.Price.ToString("C2"));
                                                            }));
                                                            stack.CloseComponent();
                                                        }));
                                                        actions.CloseComponent();
                                                    }));
                                                    itemCard.CloseComponent();
                                                }));
                                                link.CloseComponent();
                                            }));
                                            gridItem.CloseComponent();
                                        }));
                                        grid.CloseComponent();
                                    }
                                }
                            }));
                            cardContent.CloseComponent();
                        }));
                        card.CloseComponent();
                    }));
                    container.CloseComponent();
                }));
                content.CloseComponent();
            }));
            // The action row holds three papers: Cancel on the left, an empty middle paper, and
            // the None, Clear and Accept buttons on the right.
            builder.AddAttribute(66, "DialogActions", (RenderFragment)(dialogActions =>
            {
                dialogActions.OpenComponent<MudStack>(67);
                dialogActions.AddComponentParameter(68, "Row", true);
                dialogActions.AddComponentParameter(69, "StretchItems", (StretchItems?)StretchItems.Middle);
                dialogActions.AddComponentParameter(70, "AlignItems", (AlignItems?)AlignItems.Center);
                dialogActions.AddComponentParameter(71, "Spacing", 2);
                dialogActions.AddAttribute(72, "ChildContent", (RenderFragment)(actionStack =>
                {
                    actionStack.OpenComponent<MudPaper>(73);
                    actionStack.AddComponentParameter(74, "Elevation", 0);
                    actionStack.AddComponentParameter(75, "Square", true);
                    actionStack.AddAttribute(76, "ChildContent", (RenderFragment)(cancelPaper =>
                    {
                        cancelPaper.OpenComponent<MudButton>(77);
                        cancelPaper.AddComponentParameter(78, "ButtonType", ButtonType.Button);
                        cancelPaper.AddComponentParameter(79, "Variant", Variant.Filled);
                        cancelPaper.AddComponentParameter(80, "Color", MudBlazor.Color.Error);
                        cancelPaper.AddComponentParameter(81, "Size", Size.Large);
                        cancelPaper.AddComponentParameter(82, "Class", "ma-1");
                        // Cancel clears all selections and then cancels the dialog through the
                        // cascaded instance.
                        cancelPaper.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                        cancelPaper.AddAttribute(84, "ChildContent", (RenderFragment)(cancelText =>
                        {
                            cancelText.AddContent(85, languageContainerService.Keys["Cancel"]);
                        }));
                        cancelPaper.CloseComponent();
                    }));
                    actionStack.CloseComponent();

                    // The empty paper is the middle item that StretchItems.Middle stretches, which
                    // pushes the button group to the right edge.
                    actionStack.OpenComponent<MudPaper>(87);
                    actionStack.AddComponentParameter(88, "Elevation", 0);
                    actionStack.AddComponentParameter(89, "Square", true);
                    actionStack.CloseComponent();

                    actionStack.OpenComponent<MudPaper>(91);
                    actionStack.AddComponentParameter(92, "Elevation", 0);
                    actionStack.AddComponentParameter(93, "Square", true);
                    actionStack.AddAttribute(94, "ChildContent", (RenderFragment)(buttonsPaper =>
                    {
                        buttonsPaper.OpenElement(95, "div");
                        buttonsPaper.AddAttribute(96, "style", "text-align:right;");
                        buttonsPaper.AddAttribute(97, "class", "ml-auto");

                        buttonsPaper.OpenComponent<MudButton>(98);
                        buttonsPaper.AddComponentParameter(99, "ButtonType", ButtonType.Button);
                        buttonsPaper.AddComponentParameter(100, "Variant", Variant.Filled);
                        buttonsPaper.AddComponentParameter(101, "Color", MudBlazor.Color.Dark);
                        buttonsPaper.AddComponentParameter(102, "Size", Size.Large);
                        buttonsPaper.AddComponentParameter(103, "Class", "ma-1");
                        // None routes through OnSubmit, so a Required group still shows the
                        // warning instead of closing.
                        buttonsPaper.AddComponentParameter(104, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNone));
                        buttonsPaper.AddAttribute(105, "ChildContent", (RenderFragment)(noneText =>
                        {
                            noneText.AddContent(106, languageContainerService.Keys["None"]);
                        }));
                        buttonsPaper.CloseComponent();

                        buttonsPaper.OpenComponent<MudButton>(108);
                        buttonsPaper.AddComponentParameter(109, "ButtonType", ButtonType.Button);
                        buttonsPaper.AddComponentParameter(110, "Variant", Variant.Filled);
                        buttonsPaper.AddComponentParameter(111, "Color", MudBlazor.Color.Warning);
                        buttonsPaper.AddComponentParameter(112, "Size", Size.Large);
                        buttonsPaper.AddComponentParameter(113, "Class", "ma-1");
                        // Clear only resets the selections and keeps the dialog open; the
                        // re-render after the callback removes the selected styling and quantity
                        // prefixes.
                        buttonsPaper.AddComponentParameter(114, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                        buttonsPaper.AddAttribute(115, "ChildContent", (RenderFragment)(clearText =>
                        {
                            clearText.AddContent(116, languageContainerService.Keys["Clear"]);
                        }));
                        buttonsPaper.CloseComponent();

                        buttonsPaper.OpenComponent<MudButton>(118);
                        buttonsPaper.AddComponentParameter(119, "ButtonType", ButtonType.Button);
                        buttonsPaper.AddComponentParameter(120, "Variant", Variant.Filled);
                        buttonsPaper.AddComponentParameter(121, "Color", MudBlazor.Color.Success);
                        buttonsPaper.AddComponentParameter(122, "Size", Size.Large);
                        buttonsPaper.AddComponentParameter(123, "Class", "ma-1");
                        // Accept submits the current selections, subject to the required check in
                        // OnSubmit.
                        buttonsPaper.AddComponentParameter(124, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmit));
                        buttonsPaper.AddAttribute(125, "ChildContent", (RenderFragment)(acceptText =>
                        {
                            acceptText.AddContent(126, languageContainerService.Keys["Accept"]);
                        }));
                        buttonsPaper.CloseComponent();

                        buttonsPaper.CloseElement();
                    }));
                    actionStack.CloseComponent();
                }));
                dialogActions.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
