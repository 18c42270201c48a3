/*
 * Shows a MudBlazor dialog warning that the session will end after a countdown, with a single
 * localized accept button. The countdown value comes from the idle service's OnTick event. The
 * handler stores the new seconds and requests a re-render through InvokeAsync(StateHasChanged), so
 * the title text follows each tick. The handler is attached after the first render and detached in
 * Dispose. Accepting closes the dialog with an Ok result that carries the latest seconds value.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Services;
using System;
using System.Threading.Tasks;

namespace Pos.Components.Components
{
    public class IdleTimeOutDialog : ComponentBase,  IDisposable
    {
        /// <summary>
        /// MudBlazor's dialog provider cascades this instance, so the component has to be opened
        /// through the dialog service for Submit and OnCancel to have something to close.
        /// </summary>
        [CascadingParameter] IMudDialogInstance MudDialog { get; set; } = default!;
        /// <summary>
        /// Holds the caller's starting countdown until the first tick overwrites it. The lowercase
        /// name is the parameter key callers must use.
        /// </summary>
        [Parameter] public int seconds { get; set; }

        [Inject] private IIdleService idleService { get; set; }
        [Inject] private IDialogService dialogService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private ILanguageContainerService languageContainerService { get; set; }
        [Inject] private ISnackbar snackbar { get; set; }
        [Inject] private IConfiguration config { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await FetchData();
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Subscribing only on the first render attaches the handler once, however many
                // times the dialog re-renders. Dispose removes this same delegate, so the service
                // stops holding a reference to the closed dialog.
                idleService.OnTick += UpdateCountdownIdleTimeOut;
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task FetchData()
        {
            try
            {

            }
            finally
            {
                // Going through InvokeAsync runs StateHasChanged on the component's dispatcher.
                // That lets this method be reached from the idle service's event as well as from
                // lifecycle methods.
                await InvokeAsync(StateHasChanged);
            }
        }

        private void Submit()
        {
            // The result data is the countdown at the moment of the click. For example, if the
            // last tick set seconds to 12, the awaiting caller receives 12.
            MudDialog.Close(DialogResult.Ok(seconds));
        }

        private void OnCancel()
        {
            MudDialog.Cancel();
        }

        public void Dispose()
        {
            idleService.OnTick -= UpdateCountdownIdleTimeOut;
        }

        private void UpdateCountdownIdleTimeOut(int sec)
        {
            // Each tick replaces the value rather than decrementing it, so the service alone
            // decides what number is shown.
            seconds = sec;
            FetchData();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals that let the renderer match frames between
            // renders. Keep them unique and unchanged when editing the tree.
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "Class", "rounded-3xl");
            builder.AddAttribute(2, "DialogContent", (RenderFragment)(dialogContent =>
            {
                dialogContent.OpenComponent<MudPaper>(3);
                dialogContent.AddComponentParameter(4, "Elevation", 0);
                dialogContent.AddComponentParameter(5, "Class", "pa-0 overflow-hidden");
                dialogContent.AddComponentParameter(6, "Style", "width: 100%;");
                dialogContent.AddAttribute(7, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenElement(8, "div");
                    paper.AddAttribute(9, "class", "px-6 py-4 d-flex justify-space-between align-center border-b");
                    paper.OpenComponent<MudText>(10);
                    paper.AddComponentParameter(11, "Typo", Typo.h6);
                    paper.AddComponentParameter(12, "Style", "font-weight: 500; text-transform: uppercase; letter-spacing: 1px;");
                    paper.AddAttribute(13, "ChildContent", (RenderFragment)(title =>
                    {
                        // The message is interpolated at every render, so it always shows the
                        // value stored by the most recent tick.
                        title.AddContent(14, $"Still working in your order? This session will end in {seconds} seconds if no action is taken");
                    }));
                    paper.CloseComponent();
                    paper.CloseElement();
                    paper.AddMarkupContent(15, "\r\n\r\n\r\n   \r\n    ");
                    paper.OpenElement(16, "div");
                    paper.AddAttribute(17, "class", "pa-6 border-t d-flex flex-wrap justify-center gap-4");
                    paper.OpenComponent<MudButton>(18);
                    paper.AddComponentParameter(19, "Variant", Variant.Filled);
                    paper.AddComponentParameter(20, "Color", Color.Primary);
                    paper.AddComponentParameter(21, "DropShadow", false);
                    paper.AddComponentParameter(22, "Style", "min-height: 60px; flex: 1 1 auto; min-width: 0;");
                    paper.AddComponentParameter(23, "Class", "rounded-xl font-bold");
                    paper.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                    paper.AddAttribute(25, "ChildContent", (RenderFragment)(buttonContent =>
                    {
                        // The button label is looked up by the "Accept" key in the current
                        // language container. It changes with the active language, unlike the
                        // title text above.
                        buttonContent.AddContent(26, languageContainerService.Keys["Accept"]);
                    }));
                    paper.CloseComponent();
                    paper.CloseElement();
                }));
                dialogContent.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(27, "\r\n\r\n\r\n\r\n\r\n\r\n\r\n");
            builder.AddMarkupContent(28, "<style>\r\n    /* .key-btn/.key-btn-special vivian aqui en un bloque de estilos SIN scope, duplicadas\r\n       en tres dialogos con valores distintos. Ahora estan una sola vez en\r\n       Shared\\ui\\pos-components.css. */\r\n    \r\n\r\n\r\n\r\n\r\n\r\n\r\n    /* Cursor parpadeante */\r\n\r\n\r\n\r\n    /* ////////////////////////////////// */\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n</style>");
        }

    }
}
