/*
 * Shows a modal dialog for editing one invoice note, fills it with the caller's text and returns
 * the edited text when the dialog closes. The multi-line field writes each change straight back to
 * invoiceNote. The keyboard button opens a second dialog whose string result replaces the note.
 * Clear empties it. Submit closes with an Ok result carrying the current note, and Cancel closes
 * with a cancelled result. FetchData does no loading and only asks for a re-render, so each edit
 * path calls it to show the new value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Pos.Components.Components
{
    public class InvoiceNoteDialog : ComponentBase, IDisposable
    {
        /// <summary>
        /// Cascaded by the MudBlazor dialog host, so it is only set when this component is shown
        /// through a dialog service; OnSubmit and OnCancel both close the dialog through it.
        /// </summary>
        [CascadingParameter] IMudDialogInstance MudDialog { get; set; } = default!;
        /// <summary>
        /// Starts as the text the caller passed in, is changed in place by typing, the keyboard
        /// dialog and Clear, and is handed back as the result data on submit.
        /// </summary>
        [Parameter] public string invoiceNote { get; set; }
        #region Private Properties
        [Inject] private IDialogService dialogService { get; set; } = default!;
        [Inject] private IJSRuntime jsRuntime { get; set; } = default!;
        [Inject] private NavigationManager navigationManager { get; set; } = default!;
        [Inject] private AKSoftware.Localization.MultiLanguages.ILanguageContainerService languageContainerService { get; set; } = default!;
        [Inject] private ISnackbar snackbar { get; set; } = default!;
        [Inject] private IConfiguration config { get; set; } = default!;
        #endregion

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
        /// The try block is empty, so the only effect is the re-render queued in finally; this is
        /// why each edit method calls it after changing invoiceNote.
        /// </summary>
        private async Task FetchData()
        {
            try
            {
            }
            finally
            {
                // InvokeAsync routes StateHasChanged through the renderer's synchronization
                // context, so the call is valid even when it follows an await.
                await InvokeAsync(StateHasChanged);
            }
        }
        /// <summary>
        /// Opens the on-screen alphanumeric keyboard as a nested dialog and waits for it to close;
        /// only a non-cancelled result changes the note.
        /// </summary>
        public async Task OnKeyBoard()
        {
            DialogParameters<AlphanumericKeyboardDialog> paramaters = new DialogParameters<AlphanumericKeyboardDialog>();

            // BackdropClick false means a click outside the keyboard dialog does not close it; the
            // user must use its close button or finish input.
            DialogOptions options = new DialogOptions()
            {
                CloseButton = true,
                MaxWidth = MaxWidth.Medium,
                FullWidth = true,
                BackdropClick = false
            };
            var dialog = await dialogService.ShowAsync<AlphanumericKeyboardDialog>("KEYBOARD", paramaters, options);
            // Awaiting Result suspends this handler until the keyboard dialog closes; the note
            // dialog stays open underneath meanwhile.
            var result = await dialog.Result;
            if (result?.Canceled == true) { return; }
            // The "as" cast gives null when the returned data is not a string, so in that case the
            // note becomes null rather than keeping its old text.
            invoiceNote = result.Data as string;
            await FetchData();
        }
        public async Task OnClear()
        {
            // Empty string rather than null, so Submit right after Clear returns an empty note.
            invoiceNote = string.Empty;
            await FetchData();
        }
        private void OnSubmit()
        {
            // Callers read the note from the dialog result's Data; the Ok result marks it as not
            // cancelled.
            MudDialog.Close(DialogResult.Ok(invoiceNote));
        }

        private void OnCancel()
        {
            // Closes without data; the caller sees Canceled set and should ignore any edits made
            // here.
            MudDialog.Cancel();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Builds the dialog by hand: a content area with the note field and keyboard button, then
        /// an action row with Clear, Cancel and Submit. The integer passed with each call is a
        /// fixed sequence number the renderer uses to match frames between renders, so each must
        /// stay constant and unique within its builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudContainer>(2);
                content.AddAttribute(3, "Class", "ui-dialog-body");
                content.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<MudCard>(5);
                    container.AddAttribute(6, "Outlined", false);
                    container.AddAttribute(7, "Elevation", 0);
                    container.AddAttribute(8, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<MudCardContent>(9);
                        card.AddAttribute(10, "ChildContent", (RenderFragment)(cardContent =>
                        {
                            cardContent.OpenComponent<MudTextField<string>>(11);
                            // Eight visible lines, so longer notes can be read without scrolling.
                            cardContent.AddAttribute(12, "Lines", 8);
                            cardContent.AddAttribute(13, "Margin", Margin.Dense);
                            cardContent.AddAttribute(14, "Variant", Variant.Outlined);
                            // The For expression points the field at invoiceNote so MudBlazor can
                            // tie validation and labelling to that member.
                            cardContent.AddAttribute(15, "For", (Expression<Func<string>>)(() => invoiceNote));
                            cardContent.AddAttribute(16, "Label", languageContainerService.Keys["Note"]);
                            cardContent.AddAttribute(17, "Placeholder", languageContainerService.Keys["NotePlaceholder"]);
                            // Value and ValueChanged together form a two-way binding: the field
                            // shows invoiceNote and reports each edit back.
                            cardContent.AddAttribute(18, "Value", invoiceNote);
                            // Because the callback is created with this as receiver, the component
                            // re-renders after it runs, keeping the field and the field value in
                            // step.
                            cardContent.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { invoiceNote = value; }));
                            cardContent.CloseComponent();

                            cardContent.OpenComponent<MudButton>(21);
                            cardContent.AddAttribute(22, "ButtonType", ButtonType.Button);
                            // Inline SVG path markup passed as the icon content.
                            cardContent.AddAttribute(23, "StartIcon", "<path d=\"M20 5H4c-1.1 0-1.99.9-1.99 2L2 17c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm-9 3h2v2h-2V8zm0 3h2v2h-2v-2zM8 8h2v2H8V8zm0 3h2v2H8v-2zm-1 2H5v-2h2v2zm0-3H5V8h2v2zm9 7H8v-2h8v2zm0-4h-2v-2h2v2zm0-3h-2V8h2v2zm3 3h-2v-2h2v2zm0-3h-2V8h2v2z\"/><path d=\"M0 0h24v24H0zm0 0h24v24H0z\" fill=\"none\"/>");
                            cardContent.AddAttribute(24, "Variant", Variant.Filled);
                            cardContent.AddAttribute(25, "Color", Color.Warning);
                            cardContent.AddAttribute(26, "Size", Size.Large);
                            cardContent.AddAttribute(27, "FullWidth", true);
                            cardContent.AddAttribute(28, "Class", "mt-3");
                            // EventCallback.Factory accepts the parameterless Task method for a
                            // MouseEventArgs callback; the click arguments are discarded.
                            cardContent.AddAttribute(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnKeyBoard));
                            cardContent.AddAttribute(30, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddContent(31, languageContainerService.Keys["KeyBoard"]);
                            }));
                            cardContent.CloseComponent();
                        }));
                        card.CloseComponent();
                    }));
                    container.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(32, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudStack>(33);
                actions.AddAttribute(34, "Row", true);
                // With StretchItems.Middle the stack stretches its middle item, which shapes how
                // the three papers below share the row.
                actions.AddAttribute(35, "StretchItems", (StretchItems?)StretchItems.Middle);
                actions.AddAttribute(36, "AlignItems", (AlignItems?)AlignItems.Center);
                actions.AddAttribute(37, "Spacing", 2);
                actions.AddAttribute(38, "ChildContent", (RenderFragment)(stack =>
                {
                    // The first two papers have no content; only the third holds the buttons.
                    stack.OpenComponent<MudPaper>(39);
                    stack.AddAttribute(40, "Elevation", 0);
                    stack.AddAttribute(41, "Square", true);
                    stack.CloseComponent();

                    stack.OpenComponent<MudPaper>(43);
                    stack.AddAttribute(44, "Elevation", 0);
                    stack.AddAttribute(45, "Square", true);
                    stack.CloseComponent();

                    stack.OpenComponent<MudPaper>(47);
                    stack.AddAttribute(48, "Elevation", 0);
                    stack.AddAttribute(49, "Square", true);
                    stack.AddAttribute(50, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenElement(51, "div");
                        // The div aligns its buttons to the right inside the last paper.
                        paper.AddAttribute(52, "style", "text-align:right;");
                        paper.AddAttribute(53, "class", "ml-auto");

                        paper.OpenComponent<MudButton>(54);
                        paper.AddAttribute(55, "ButtonType", ButtonType.Button);
                        paper.AddAttribute(56, "Variant", Variant.Filled);
                        paper.AddAttribute(57, "Color", Color.Dark);
                        paper.AddAttribute(58, "Size", Size.Large);
                        paper.AddAttribute(59, "Class", "ma-1");
                        // Clear keeps the dialog open; only Cancel and Submit close it.
                        paper.AddAttribute(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                        paper.AddAttribute(61, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(62, languageContainerService.Keys["Clear"]);
                        }));
                        paper.CloseComponent();

                        paper.OpenComponent<MudButton>(64);
                        paper.AddAttribute(65, "ButtonType", ButtonType.Button);
                        paper.AddAttribute(66, "Variant", Variant.Filled);
                        paper.AddAttribute(67, "Color", Color.Error);
                        paper.AddAttribute(68, "Size", Size.Large);
                        paper.AddAttribute(69, "Class", "ma-1");
                        paper.AddAttribute(70, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                        paper.AddAttribute(71, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(72, languageContainerService.Keys["Cancel"]);
                        }));
                        paper.CloseComponent();

                        paper.OpenComponent<MudButton>(74);
                        paper.AddAttribute(75, "ButtonType", ButtonType.Button);
                        paper.AddAttribute(76, "Variant", Variant.Filled);
                        paper.AddAttribute(77, "Color", Color.Dark);
                        paper.AddAttribute(78, "Size", Size.Large);
                        paper.AddAttribute(79, "Class", "ma-1");
                        // Submit uses the text currently held in invoiceNote, including edits
                        // typed in the field without leaving it if they have already been reported
                        // through ValueChanged.
                        paper.AddAttribute(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmit));
                        paper.AddAttribute(81, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(82, languageContainerService.Keys["Submit"]);
                        }));
                        paper.CloseComponent();

                        paper.CloseElement();
                    }));
                    stack.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
