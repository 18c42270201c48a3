/*
 * Shows a numeric keypad inside a MudBlazor dialog so the user can enter a quantity, then closes
 * the dialog with that quantity as a decimal. Keypad presses append characters to the InputText
 * string, and a read-only text field shows it. Clear empties the string, Cancel dismisses the
 * dialog, and Accept parses the string and returns it through the cascaded dialog instance. The
 * render tree is built by hand from several RenderFragment methods, which share one range of
 * sequence numbers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using AKSoftware.Localization.MultiLanguages;
using System.Globalization;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace Pos.Components.Components
{
    public class ChangeQtyDialog : ComponentBase, IDisposable
    {
        [Inject] private IDialogService dialogService { get; set; } = null!;

        [Inject] private IJSRuntime jsRuntime { get; set; } = null!;

        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        [Inject] private ILanguageContainerService languageContainerService { get; set; } = null!;

        [Inject] private ISnackbar snackbar { get; set; } = null!;

        [Inject] private IConfiguration config { get; set; } = null!;

        /// <summary>
        /// Supplied by MudBlazor when the component is shown through the dialog service. Close and
        /// Cancel on it end the dialog and report the result to whoever opened it.
        /// </summary>
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

        /// <summary>
        /// Holds the only state the keypad edits, as raw text such as "12.5" or "007". It is parsed
        /// only on submit.
        /// </summary>
        private string InputText { get; set; } = "";

        /// <summary>
        /// Listed row by row. With each item four columns wide in a twelve-column grid, this gives
        /// three rows of three keys and a last row holding "." and "0".
        /// </summary>
        private string[] Buttons = { "7", "8", "9", "4", "5", "6", "1", "2", "3", ".", "0" };

        private const string ActionButtonStyle = "min-height:56px; min-width:100px;";

        protected override async Task OnInitializedAsync()
        {
            await FetchData();
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task FetchData()
        {
        }

        /// <summary>
        /// Rejects a second decimal point, so the text holds at most one "." when it is built
        /// through the keypad. Leading zeros and a leading "." are accepted as typed.
        /// </summary>
        private void Press(string buttonValue)
        {
            if (buttonValue == "." && InputText.Contains("."))
                return;

            InputText += buttonValue;
        }

        private void Clear()
        {
            InputText = "";
        }

        /// <summary>
        /// Does nothing on empty or blank input, so the dialog stays open.
        /// </summary>
        private void Submit()
        {
            if (string.IsNullOrWhiteSpace(InputText))
                return;

            // Takes the first run that looks like an unsigned number. For example "12.5" gives
            // "12.5" and ".5" gives ".5". For "5." the regex backtracks and gives "5". A lone "."
            // matches nothing, so Value is empty and the parse below fails.
            var quantityText = Regex.Match(InputText, @"\d*\.?\d+").Value;

            // The invariant culture and AllowDecimalPoint make "." the only separator and allow no
            // sign or thousands grouping. Because the regex is unanchored, anything not matching
            // that form is dropped, and "007" parses to 7. When parsing fails, the dialog simply
            // stays open.
            if (decimal.TryParse(quantityText, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var quantity))
            {
                MudDialog.Close(DialogResult.Ok(quantity));
            }
        }

        private void OnCancel()
        {
            // Ends the dialog with a canceled result, so the caller gets no quantity.
            MudDialog.Cancel();
        }

        public void Dispose() { }

        /// <summary>
        /// Sequence numbers are fixed literals, unique across all the fragment methods below, so
        /// Blazor's diff can match frames between renders. Changing the structure means keeping
        /// each number tied to its call.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderDialogContent);
            builder.AddAttribute(37, "DialogActions", (RenderFragment)RenderDialogActions);
            builder.CloseComponent();
        }

        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(2);
            builder.AddComponentParameter(3, "Style", "overflow-y: auto!important;");
            // The nested lambdas receive their own builder for each child content. They write into
            // that builder, not the outer one.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudCard>(5);
                container.AddComponentParameter(6, "Outlined", false);
                container.AddComponentParameter(7, "Elevation", 0);
                container.AddAttribute(8, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(9);
                    card.AddAttribute(10, "CardHeaderContent", (RenderFragment)RenderQuantityField);
                    card.CloseComponent();
                    card.AddMarkupContent(20, "\r\n                ");
                    card.OpenComponent<MudCardContent>(21);
                    card.AddAttribute(22, "ChildContent", (RenderFragment)RenderKeypad);
                    card.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Read-only, so the value changes only through the keypad and action buttons. After each
        /// click handler runs, the component re-renders and passes the new InputText as Value.
        /// </summary>
        private void RenderQuantityField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTextField<string>>(11);
            builder.AddComponentParameter(12, "Typo", Typo.h4);
            builder.AddComponentParameter(13, "ReadOnly", true);
            builder.AddComponentParameter(14, "Variant", Variant.Filled);
            builder.AddComponentParameter(15, "Class", "mb-2");
            builder.AddComponentParameter(16, "Style", "font-feature-settings:'tnum' 1; font-weight:700;");
            // Gives MudBlazor the expression it uses to link the field to InputText for labels and
            // validation.
            builder.AddComponentParameter(17, "For", (Expression<Func<string>>)(() => InputText));
            builder.AddComponentParameter(18, "Value", InputText);
            builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => InputText = value));
            builder.CloseComponent();
        }

        private void RenderKeypad(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(23);
            builder.AddComponentParameter(24, "Spacing", 2);
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(grid =>
            {
                // Each key reuses sequence numbers 26–36, so the diff matches keys by position in
                // the array.
                foreach (var button in Buttons)
                {
                    // Each click lambda captures its own key, so pressing a button appends that
                    // button's label.
                    var key = button;
                    grid.OpenComponent<MudItem>(26);
                    grid.AddComponentParameter(27, "xs", 4);
                    grid.AddComponentParameter(28, "Class", "pa-1");
                    grid.AddAttribute(29, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudButton>(30);
                        item.AddComponentParameter(31, "Class", "mud-buttons");
                        item.AddComponentParameter(32, "Variant", Variant.Filled);
                        item.AddComponentParameter(33, "Color", key == "⌫" ? Color.Warning : key == "OK" ? Color.Success : Color.Default);
                        // Created with this as receiver, so the component re-renders after Press
                        // changes InputText.
                        item.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Press(key)));
                        item.AddAttribute(35, "ChildContent", (RenderFragment)(label => label.AddContent(36, key)));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out Cancel, Clear and Accept right-aligned in a flex row. Their labels are looked
        /// up from the language container on every render.
        /// </summary>
        private void RenderDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "style", "display:flex; gap:8px; justify-content:flex-end; width:100%; padding:4px 8px;");

            builder.OpenComponent<MudButton>(40);
            builder.AddComponentParameter(41, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(42, "Variant", Variant.Filled);
            builder.AddComponentParameter(43, "Color", Color.Error);
            builder.AddComponentParameter(44, "Size", Size.Large);
            builder.AddComponentParameter(45, "Style", ActionButtonStyle);
            builder.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(label => label.AddContent(48, languageContainerService.Keys["Cancel"])));
            builder.CloseComponent();
            builder.AddMarkupContent(49, "\r\n            ");

            builder.OpenComponent<MudButton>(50);
            builder.AddComponentParameter(51, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(52, "Variant", Variant.Filled);
            builder.AddComponentParameter(53, "Color", Color.Warning);
            builder.AddComponentParameter(54, "Size", Size.Large);
            builder.AddComponentParameter(55, "Style", ActionButtonStyle);
            // Clear only empties the text and keeps the dialog open.
            builder.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Clear));
            builder.AddAttribute(57, "ChildContent", (RenderFragment)(label => label.AddContent(58, languageContainerService.Keys["Clear"])));
            builder.CloseComponent();
            builder.AddMarkupContent(59, "\r\n            ");

            builder.OpenComponent<MudButton>(60);
            builder.AddComponentParameter(61, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(62, "Variant", Variant.Filled);
            builder.AddComponentParameter(63, "Color", Color.Success);
            builder.AddComponentParameter(64, "Size", Size.Large);
            builder.AddComponentParameter(65, "Style", ActionButtonStyle);
            // Accept may leave the dialog open if Submit finds nothing it can parse.
            builder.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(label => label.AddContent(68, languageContainerService.Keys["Accept"])));
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
