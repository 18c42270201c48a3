/*
 * Builds a numeric keypad dialog in C# with MudBlazor, without Razor markup. Each key press goes
 * through Press, which edits InputText, and a read-only text field shows that value. Cancel calls
 * Cancel on the cascaded dialog instance. Accept calls Close with the typed string as an Ok
 * result. The component must be opened by the MudBlazor dialog service so that MudDialog is
 * cascaded before either footer button is clicked.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Linq.Expressions;

using AKSoftware.Localization.MultiLanguages;

using Microsoft.Extensions.Configuration;

namespace Pos.Components.Components
{
	public class NumericKeyboardDialog : ComponentBase, IDisposable
	{
		[Inject]
		IDialogService dialogService { get; set; }
		[Inject]
		IJSRuntime jsRuntime { get; set; }
		[Inject]
		NavigationManager navigationManager { get; set; }
		[CascadingParameter]
		IMudDialogInstance MudDialog { get; set; }
		[Inject]
		ILanguageContainerService languageContainerService { get; set; }
		[Inject]
		ISnackbar snackbar { get; set; }
		[Inject]
		IConfiguration config { get; set; }


		string InputText
		{
			get; set;
		} = "";
		string[] Buttons = { "7", "8", "9", "4", "5", "6", "1", "2", "3", ".", "0", "Clear" };



		/// <summary>
		/// These nested lists drive the keypad layout: each inner list becomes one row of buttons,
		/// and keys keep their listed order, so "Clear" sits at the bottom right.
		/// </summary>
		private List<List<string>> KeyRowsLower = new List<List<string>>
		{
			new List<string> {"7", "8", "9"},
			new List<string> {"4", "5", "6"},
			new List<string> {"1", "2", "3"},
			new List<string> { ".", "0", "Clear" },
		};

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
		/// Handles every keypad button. "Clear" empties the input. A second "." is ignored, so the
		/// text holds at most one decimal point: with "1.5", pressing "." leaves "1.5". Any other
		/// key is appended as typed, so leading zeros stay, as in "007".
		/// </summary>
		void Press(string buttonValue)
		{
			if (buttonValue == "Clear")
			{
				InputText = string.Empty;
				return;
			}
			if (buttonValue == "." && InputText.Contains("."))
				return;
			InputText += buttonValue;
		}

		private void Clear()
		{
			InputText = "";
		}

		/// <summary>
		/// Empty or whitespace-only input leaves the dialog open. Otherwise the raw string is
		/// returned without parsing, so a lone "." is returned as ".".
		/// </summary>
		private void Submit()
		{
			if (string.IsNullOrWhiteSpace(InputText))
			{
				return;
			}
			MudDialog.Close(DialogResult.Ok(InputText));
		}

		private void OnCancel()
		{
			MudDialog.Cancel();
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Sequence numbers are fixed per source position. The numbers inside the row and key loops
		/// repeat on every pass, and Blazor's diff matches those elements by position.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudDialog>(0);
			builder.AddComponentParameter(1, "Class", "rounded-3xl");
			builder.AddAttribute(2, "DialogContent", (RenderFragment)(dialogContent =>
			{
				dialogContent.OpenComponent<MudPaper>(3);
				dialogContent.AddComponentParameter(4, "Elevation", 0);
				dialogContent.AddComponentParameter(5, "Class", "pa-0 overflow-hidden");
				dialogContent.AddComponentParameter(6, "Style", "width:100%;");
				dialogContent.AddAttribute(7, "ChildContent", (RenderFragment)(paper =>
				{
					paper.OpenElement(8, "div");
					paper.AddAttribute(9, "class", "pa-6");
					paper.OpenElement(10, "div");
					paper.AddAttribute(11, "class", "rounded-2xl pa-5 d-flex align-center");
					paper.AddAttribute(12, "style", "background-color:var(--mud-palette-background-grey); min-height:80px; border:2px solid var(--mud-palette-lines-default);");
					// ReadOnly stops typing in the field, so InputText changes only through the
					// keypad. Value shows the current text, and ValueChanged writes any change
					// back.
					paper.OpenComponent<MudTextField<string>>(13);
					paper.AddComponentParameter(14, "Typo", Typo.h4);
					paper.AddComponentParameter(15, "ReadOnly", true);
					paper.AddComponentParameter(16, "Variant", Variant.Filled);
					paper.AddComponentParameter(17, "Style", "font-weight:700;");
					paper.AddComponentParameter(18, "ValueExpression", (Expression<Func<string>>)(() => InputText));
					paper.AddComponentParameter(19, "Value", InputText);
					paper.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => InputText = value));
					paper.CloseComponent();
					paper.CloseElement();
					paper.CloseElement();

					paper.OpenElement(22, "div");
					paper.AddAttribute(23, "class", "px-6 pb-6 d-flex flex-column gap-2");
					// Callbacks are created with this component as receiver, so after each click
					// the component re-renders and the field shows the new InputText.
					foreach (var row in KeyRowsLower)
					{
						paper.OpenElement(24, "div");
						paper.AddAttribute(25, "class", "ui-key-row");
						foreach (var key in row)
						{
							paper.OpenElement(26, "button");
							paper.AddAttribute(27, "class", "key-btn-lg");
							// The lambda captures the foreach variable, which C# gives a fresh
							// copy on each pass. Each button therefore sends its own label to
							// Press.
							paper.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Press(key)));
							paper.AddContent(29, key);
							paper.CloseElement();
						}
						paper.CloseElement();
					}
					paper.CloseElement();

					paper.OpenElement(31, "div");
					paper.AddAttribute(32, "class", "pa-6 key-footer border-t d-flex flex-wrap justify-center gap-4");

					paper.OpenComponent<MudButton>(33);
					paper.AddComponentParameter(34, "Variant", Variant.Filled);
					paper.AddComponentParameter(35, "Color", Color.Error);
					paper.AddComponentParameter(36, "DropShadow", false);
					paper.AddComponentParameter(37, "Style", "min-height:64px; flex:1 1 auto; min-width:0;");
					paper.AddComponentParameter(38, "Class", "rounded-xl");
					paper.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
					// The label is looked up in the language container under "Cancel" each time
					// the fragment renders, so the text follows the current language.
					paper.AddAttribute(40, "ChildContent", (RenderFragment)(content => content.AddContent(41, languageContainerService.Keys["Cancel"])));
					paper.CloseComponent();

					paper.OpenComponent<MudButton>(43);
					paper.AddComponentParameter(44, "Variant", Variant.Filled);
					paper.AddComponentParameter(45, "Color", Color.Success);
					paper.AddComponentParameter(46, "DropShadow", false);
					paper.AddComponentParameter(47, "Style", "min-height:64px; flex:1 1 auto; min-width:0;");
					paper.AddComponentParameter(48, "Class", "rounded-xl");
					// Submit may leave the dialog open when the input is blank, so a click on
					// Accept can have no visible effect.
					paper.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
					paper.AddAttribute(50, "ChildContent", (RenderFragment)(content => content.AddContent(51, languageContainerService.Keys["Accept"])));
					paper.CloseComponent();

					paper.CloseElement();
				}));
				dialogContent.CloseComponent();
			}));
			builder.CloseComponent();
			builder.AddMarkupContent(53, "<style>\r\n</style>");
		}
	}
}
