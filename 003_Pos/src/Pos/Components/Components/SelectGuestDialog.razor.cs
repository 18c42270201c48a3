/*
 * A MudBlazor dialog that asks how many guests there are. It offers one large button for each
 * number from 1 to GuestAmount and closes with the chosen number, or it cancels. On
 * initialization, FetchData builds GuestList. BuildRenderTree then lays the list out in a grid,
 * drawing each entry with BuildGuestItem. A click passes that entry's number to OnSelectRole,
 * which closes the cascaded dialog instance with an Ok result. The Cancel button in the actions
 * area calls MudDialog.Cancel instead. Both paths depend on the dialog having been opened through
 * the dialog service, so that MudDialog is cascaded in.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using AKSoftware.Localization.MultiLanguages;
using MudBlazor;
using Microsoft.Extensions.Configuration;

namespace Pos.Components.Components;

public class SelectGuestDialog : ComponentBase, IDisposable
{
    #region Init

    [Inject] private IDialogService dialogService { get; set; }
    [Inject] private IJSRuntime jsRuntime { get; set; }
    [Inject] private NavigationManager navigationManager { get; set; }
    [Inject] private ILanguageContainerService languageContainerService { get; set; }
    [Inject] private ISnackbar snackbar { get; set; }
    [Inject] private IConfiguration config { get; set; }

    /// <summary>
    /// The dialog instance is supplied by the MudDialog host that wraps this component.
    /// OnSelectRole and OnCancel both use it to end the dialog.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; }
    /// <summary>
    /// This is the highest guest number offered. For example, 4 produces buttons 1, 2, 3 and 4.
    /// </summary>
    [Parameter] public int GuestAmount { get; set; }

    #endregion Init

    #region OnInitialized / OnAfterRender

    /// <summary>
    /// The list stays null until FetchData assigns it. The grid fragment checks for null before
    /// looping, so a missing list renders no buttons.
    /// </summary>
    private List<int> GuestList { get; set; }

    #endregion OnInitialized / OnAfterRender

    protected override async Task OnInitializedAsync()
    {
        await FetchData();
        await base.OnInitializedAsync();
    }

    protected async override Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    #region Data

    private async Task FetchData()
    {
        try
        {
            // Enumerable.Range(1, n) yields 1 through n. With 0 the list is empty and no buttons
            // appear. A negative value makes Range throw; the empty catch absorbs that, and
            // GuestList keeps its previous value.
            GuestList = Enumerable.Range(1, GuestAmount).ToList();
        }
        catch
        {
        }
        finally
        {
            // Running this in finally triggers a re-render whether or not the list was built.
            await InvokeAsync(StateHasChanged);
        }
    }

    #endregion Data

    #region On Action

    /// <summary>
    /// Only positive numbers close the dialog. Every generated button passes 1 or more, so a value
    /// of 0 or less leaves the dialog open. The caller receives the number through DialogResult.Ok.
    /// </summary>
    public async Task OnSelectRole(int selectedGuest)
    {
        if (selectedGuest > 0)
        {
            MudDialog.Close(DialogResult.Ok(selectedGuest));
        }
    }

    #endregion On Action

    #region Modal

    private async Task OnCancel() => MudDialog.Cancel();

    #endregion Modal

    #region Layout

    /// <summary>
    /// Sequence numbers 14 to 36 are left out here because BuildGuestItem uses them. That is why
    /// the actions fragment resumes at 37. Keeping these numbers fixed lets the renderer's diff
    /// match frames between renders.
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
                        cardContent.OpenComponent<MudGrid>(11);
                        cardContent.AddAttribute(12, "Spacing", 1);
                        cardContent.AddAttribute(13, "ChildContent", (RenderFragment)(grid =>
                        {
                            // The null-conditional makes a null list compare false with 0, so the
                            // loop is skipped instead of throwing.
                            if (GuestList?.Count > 0)
                            {
                                foreach (var guest in GuestList)
                                {
                                    // Each call emits frames with the same sequence numbers, 14 to
                                    // 36. Repeated items in a loop therefore differ only by
                                    // position.
                                    BuildGuestItem(grid, guest);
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
        builder.AddAttribute(37, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudStack>(38);
            actions.AddAttribute(39, "Row", true);
            // The first two papers are empty spacers. StretchItems.Middle makes the middle item
            // take the free width, which pushes the third paper, holding the Cancel button, to the
            // right end of the row.
            actions.AddAttribute(40, "StretchItems", (StretchItems?)StretchItems.Middle);
            actions.AddAttribute(41, "AlignItems", (AlignItems?)AlignItems.Center);
            actions.AddAttribute(42, "Spacing", 2);
            actions.AddAttribute(43, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudPaper>(44);
                stack.AddAttribute(45, "Elevation", 0);
                stack.AddAttribute(46, "Square", true);
                stack.CloseComponent();
                stack.AddMarkupContent(47, "\r\n            ");
                stack.OpenComponent<MudPaper>(48);
                stack.AddAttribute(49, "Elevation", 0);
                stack.AddAttribute(50, "Square", true);
                stack.CloseComponent();
                stack.AddMarkupContent(51, "\r\n            ");
                stack.OpenComponent<MudPaper>(52);
                stack.AddAttribute(53, "Elevation", 0);
                stack.AddAttribute(54, "Square", true);
                stack.AddAttribute(55, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenElement(56, "div");
                    paper.AddAttribute(57, "style", "text-align:right;");
                    paper.AddAttribute(58, "class", "ml-auto");
                    paper.OpenComponent<MudButton>(59);
                    paper.AddAttribute(60, "ButtonType", ButtonType.Button);
                    paper.AddAttribute(61, "Variant", Variant.Filled);
                    paper.AddAttribute(62, "Color", Color.Error);
                    paper.AddAttribute(63, "Size", Size.Large);
                    paper.AddAttribute(64, "Class", "ma-1");
                    paper.AddAttribute(65, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnCancel)));
                    paper.AddAttribute(66, "ChildContent", (RenderFragment)(button =>
                    {
                        // The label comes from the language container under the "Cancel" key, so
                        // it follows the active language.
                        button.AddContent(67, languageContainerService.Keys["Cancel"]);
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

    /// <summary>
    /// This renders one guest button into the grid. The foreach variable is scoped to each
    /// iteration, so every click lambda captures its own number, not the last one.
    /// </summary>
    private void BuildGuestItem(RenderTreeBuilder grid, int guest)
    {
        grid.OpenComponent<MudItem>(14);
        // An xs of 3 out of MudGrid's 12 columns places four buttons per row. For example,
        // GuestAmount 6 gives one full row of 1 to 4 and a second row holding 5 and 6.
        grid.AddAttribute(15, "xs", 3);
        grid.AddAttribute(16, "Style", "display: flex;");
        grid.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudButton>(18);
            item.AddAttribute(19, "Class", "mud-categories-buttons");
            item.AddAttribute(20, "Variant", Variant.Filled);
            item.AddAttribute(21, "Color", Color.Primary);
            item.AddAttribute(22, "Size", Size.Large);
            item.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnSelectRole(guest)));
            item.AddAttribute(24, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenComponent<MudStack>(25);
                button.AddAttribute(26, "Row", false);
                button.AddAttribute(27, "StretchItems", (StretchItems?)StretchItems.Middle);
                button.AddAttribute(28, "AlignItems", (AlignItems?)AlignItems.Center);
                button.AddAttribute(29, "Spacing", 2);
                button.AddAttribute(30, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudText>(31);
                    stack.AddAttribute(32, "Align", Align.Center);
                    stack.AddAttribute(33, "Typo", Typo.h2);
                    stack.AddAttribute(34, "Style", "font-weight:bold;");
                    stack.AddAttribute(35, "ChildContent", (RenderFragment)(text =>
                    {
                        // The number itself is the button label, shown large and bold by the
                        // surrounding MudText settings.
                        text.AddContent(36, $"{guest}");
                    }));
                    stack.CloseComponent();
                }));
                button.CloseComponent();
            }));
            item.CloseComponent();
        }));
        grid.CloseComponent();
    }

    #endregion Layout

    #region Dispose

    public void Dispose()
    {
    }

    #endregion Dispose
}
