/*
 * Shows a simple message dialog with a single button, building its markup in code through nested
 * MudBlazor components. The caller supplies ContentText, an optional button label (default
 * "Confirmation") and an optional button Color (default Color.Dark). The text sits inside two
 * layers of card, card content, grid and full-width item. The button sits in a card-actions row
 * below the outer card's content. Clicking the button closes the dialog with Ok(true), so an
 * awaiting caller sees a non-canceled result whose data is true.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;

namespace Pos.Components.Components
{
    public class InfoDialog : ComponentBase
    {
        /// <summary>
        /// MudBlazor's dialog provider cascades this instance, so Submit and Cancel only work when
        /// the component is opened through the dialog service.
        /// </summary>
        [CascadingParameter] IMudDialogInstance MudDialog { get; set; } = default!;

        /// <summary>
        /// The value is written with AddContent, so it renders as plain text. Any HTML inside it is
        /// shown literally rather than parsed.
        /// </summary>
        [Parameter] public string ContentText { get; set; } = default!;
        /// <summary>
        /// The label is used exactly as given and is not passed through the language container.
        /// </summary>
        [Parameter] public string ButtonText { get; set; } = "Confirmation";

        /// <summary>
        /// This color applies only to the action button, not to the dialog or its cards.
        /// </summary>
        [Parameter] public Color Color { get; set; } = Color.Dark;

        [Inject] private IDialogService dialogService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private ILanguageContainerService languageContainerService { get; set; }
        [Inject] private ISnackbar snackbar { get; set; }
        [Inject] private IConfiguration config { get; set; }

        private void Submit()
        {
            // A caller awaiting the dialog's result gets Canceled false and Data true.
            MudDialog.Close(DialogResult.Ok(true));
        }

        /// <summary>
        /// Closes the dialog with a canceled result, which callers can tell apart from the Ok(true)
        /// that Submit produces.
        /// </summary>
        void Cancel() => MudDialog.Cancel();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The nesting order is dialog, container, card, card content, grid, item, card, card
            // content, grid, item, then text. Each Open must be paired with the Close at the same
            // depth, and the literal sequence numbers must stay unique for diffing.
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(dialogContent =>
            {
                dialogContent.OpenComponent<MudContainer>(2);
                dialogContent.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<MudCard>(4);
                    container.AddComponentParameter(5, "Outlined", false);
                    container.AddComponentParameter(6, "Elevation", 0);
                    container.AddAttribute(7, "ChildContent", (RenderFragment)(outerCard =>
                    {
                        outerCard.OpenComponent<MudCardContent>(8);
                        outerCard.AddAttribute(9, "ChildContent", (RenderFragment)(outerCardContent =>
                        {
                            outerCardContent.OpenComponent<MudGrid>(10);
                            outerCardContent.AddAttribute(11, "ChildContent", (RenderFragment)(outerGrid =>
                            {
                                outerGrid.OpenComponent<MudItem>(12);
                                // xs 12 makes the item span all twelve grid columns at every
                                // breakpoint, so the text block uses the full width.
                                outerGrid.AddComponentParameter(13, "xs", 12);
                                outerGrid.AddAttribute(14, "ChildContent", (RenderFragment)(outerItem =>
                                {
                                    outerItem.OpenComponent<MudCard>(15);
                                    outerItem.AddComponentParameter(16, "Outlined", false);
                                    outerItem.AddComponentParameter(17, "Elevation", 0);
                                    outerItem.AddAttribute(18, "ChildContent", (RenderFragment)(innerCard =>
                                    {
                                        innerCard.OpenComponent<MudCardContent>(19);
                                        innerCard.AddAttribute(20, "ChildContent", (RenderFragment)(innerCardContent =>
                                        {
                                            innerCardContent.OpenComponent<MudGrid>(21);
                                            innerCardContent.AddAttribute(22, "ChildContent", (RenderFragment)(innerGrid =>
                                            {
                                                innerGrid.OpenComponent<MudItem>(23);
                                                // The inner item also spans the full twelve columns,
                                                // which keeps the message on one full-width row
                                                // inside the inner card.
                                                innerGrid.AddComponentParameter(24, "xs", 12);
                                                innerGrid.AddAttribute(25, "ChildContent", (RenderFragment)(innerItem =>
                                                {
                                                    innerItem.OpenComponent<MudText>(26);
                                                    // ma-4 adds margin on every side of the message so
                                                    // it does not touch the inner card's edges.
                                                    innerItem.AddComponentParameter(27, "Class", "ma-4");
                                                    innerItem.AddAttribute(28, "ChildContent", (RenderFragment)(text =>
                                                    {
                                                        text.AddContent(29, ContentText);
                                                    }));
                                                    innerItem.CloseComponent();
                                                }));
                                                innerGrid.CloseComponent();
                                            }));
                                            innerCardContent.CloseComponent();
                                        }));
                                        innerCard.CloseComponent();
                                    }));
                                    outerItem.CloseComponent();
                                }));
                                outerGrid.CloseComponent();
                            }));
                            outerCardContent.CloseComponent();
                        }));
                        outerCard.CloseComponent();
                        // Literal whitespace between the card content and the actions. It has no
                        // layout effect beyond what inline whitespace can add.
                        outerCard.AddMarkupContent(30, "\r\n\r\n                            ");
                        outerCard.OpenComponent<MudCardActions>(31);
                        // pt-4 and pl-4 add top and left padding, which separates the button row
                        // from the message above it.
                        outerCard.AddComponentParameter(32, "Class", "pt-4 pl-4");
                        outerCard.AddAttribute(33, "ChildContent", (RenderFragment)(actions =>
                        {
                            actions.OpenElement(34, "div");
                            // text-align right together with the ml-auto class pushes the wrapper,
                            // and with it the button, to the right edge of the actions row.
                            actions.AddAttribute(35, "style", "text-align:right;");
                            actions.AddAttribute(36, "class", "ml-auto");
                            actions.OpenComponent<MudButton>(37);
                            actions.AddComponentParameter(38, "Color", Color);
                            actions.AddComponentParameter(39, "Variant", Variant.Filled);
                            actions.AddComponentParameter(40, "Size", Size.Medium);
                            // The callback is created with this component as receiver, so the
                            // component re-renders after the click handler runs.
                            actions.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                            actions.AddAttribute(42, "ChildContent", (RenderFragment)(buttonContent =>
                            {
                                // The label comes straight from ButtonText, so it falls back to
                                // "Confirmation" when the caller passes nothing.
                                buttonContent.AddContent(43, ButtonText);
                            }));
                            actions.CloseComponent();
                            actions.CloseElement();
                        }));
                        outerCard.CloseComponent();
                    }));
                    container.CloseComponent();
                }));
                dialogContent.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
