/*
 * Activation-code entry screen: the operator enters a code by typing, scanning or using an
 * on-screen keyboard dialog, and submitting it enrolls the terminal. A repeating timer keeps
 * putting focus back on the code field so scanned input lands there. The shared `working` flag
 * blocks a second submission and disables the inputs while `OnActivate` runs. A failed enrollment
 * shows a localized error and clears the code. On success, `FinishEnrollmentAsync` either
 * reconnects SignalR and reloads the app, or shows a blocking dialog and then asks the app to shut
 * down, depending on the stored module type.
 */
using AKSoftware.Localization.MultiLanguages;
using HardwareShared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Components.Components;
using Pos.Components.Layout;
using Pos.Helper;
using Pos.Services;
using ShareServices.ClientServices;
using ShareLibrary;
using DBModel.Enums;
using Microsoft.Extensions.Configuration;
using Timer = System.Timers.Timer;
using Color = MudBlazor.Color;
using Size = MudBlazor.Size;

namespace Pos.Components.Pages.ConnectionSettings
{
    [Layout(typeof(PosScreenLayout))]
    [Route("/connectionsettings")]
    public class Index : ComponentBase, IDisposable
    {
        /// <summary>
        /// SVG markup passed to the text field as its end adornment; clicking it opens the keyboard
        /// dialog.
        /// </summary>
        private const string KeyboardIcon = "<path d=\"M20 5H4c-1.1 0-1.99.9-1.99 2L2 17c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm-9 3h2v2h-2V8zm0 3h2v2h-2v-2zM8 8h2v2H8V8zm0 3h2v2H8v-2zm-1 2H5v-2h2v2zm0-3H5V8h2v2zm9 7H8v-2h8v2zm0-4h-2v-2h2v2zm0-3h-2V8h2v2zm3 3h-2v-2h2v2zm0-3h-2V8h2v2z\"/><path d=\"M0 0h24v24H0zm0 0h24v24H0z\" fill=\"none\"/>";

        /// <summary>
        /// SVG markup used as the start icon of the submit (Activate) button.
        /// </summary>
        private const string ScanIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M9.5,6.5v3h-3v-3H9.5 M11,5H5v6h6V5L11,5z M9.5,14.5v3h-3v-3H9.5 M11,13H5v6h6V13L11,13z M17.5,6.5v3h-3v-3H17.5 M19,5h-6v6 h6V5L19,5z M13,13h1.5v1.5H13V13z M14.5,14.5H16V16h-1.5V14.5z M16,13h1.5v1.5H16V13z M13,16h1.5v1.5H13V16z M14.5,17.5H16V19h-1.5 V17.5z M16,16h1.5v1.5H16V16z M17.5,14.5H19V16h-1.5V14.5z M17.5,17.5H19V19h-1.5V17.5z M22,7h-2V4h-3V2h5V7z M22,22v-5h-2v3h-3v2 H22z M2,22h5v-2H4v-3H2V22z M2,2v5h2V4h3V2H2z\"/>";

        [CascadingParameter]
        public PosScreenLayout layout { get; set; }

        [Inject]
        private IDialogService dialogService { get; set; }

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private ILanguageContainerService languageContainerService { get; set; }

        [Inject]
        private ISnackbar snackbar { get; set; }

        [Inject]
        private IConfiguration config { get; set; }

        [Inject]
        private IStationSettingsService service { get; set; }

        [Inject]
        private IEnrollmentService enrollmentService { get; set; }

        [Inject]
        private ISignalRNotificationsService signalRNotificationsService { get; set; }

        /// <summary>
        /// Backing model for the `EditForm`; its `Code` is set by the text field, by the keyboard
        /// dialog, and cleared after a failed enrollment.
        /// </summary>
        private EnrollModel enrollModel { get; set; } = new EnrollModel();
        /// <summary>
        /// Set by the reference capture in `RenderCodeEntry`; it stays null until the first render,
        /// which is why `FocusCodeBox` checks it.
        /// </summary>
        private MudTextField<string> codeInput;
        private Timer scanFocusTimer;
        /// <summary>
        /// Serves as both a re-entrancy guard for `OnActivate` and the `Disabled` value for the
        /// field and both buttons, so one flag keeps logic and UI in step.
        /// </summary>
        private bool working = false;
        private string errorMessage { get; set; }
        /// <summary>
        /// Set first in `Dispose` so timer ticks that are already queued return early instead of
        /// touching a torn-down component.
        /// </summary>
        private bool disposed = false;

        protected override async Task OnInitializedAsync()
        {
            // Fires every 2000 ms until disposed. `Elapsed` runs on a thread-pool thread, not the
            // renderer's context.
            scanFocusTimer = new Timer(2000) { AutoReset = true, Enabled = true };
            // The handler is async void in effect, so any exception escaping `FocusCodeBox` would
            // be unobserved; `FocusCodeBox` catches everything for that reason.
            scanFocusTimer.Elapsed += async (s, a) => { await FocusCodeBox(); };
            await base.OnInitializedAsync();
        }

        private async Task FocusCodeBox()
        {
            // Skips the focus attempt after disposal, or while the app reports it is not in the
            // foreground, so focus is not grabbed when nobody is looking at the screen.
            if (disposed || !AppLifecycle.IsForeground)
                return;
            try
            {
                // `InvokeAsync` moves the call onto the renderer's synchronization context,
                // because the timer thread must not touch components directly. The focus task is
                // discarded, so failures inside it do not surface here.
                if (codeInput != null)
                    await InvokeAsync(() => { _ = codeInput.FocusAsync(); });
            }
            catch { }
        }

        private async Task OnOpenKeyboard()
        {
            var options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Medium, FullWidth = true };
            var dialog = await dialogService.ShowAsync<AlphanumericKeyboardDialog>(languageContainerService.Keys["ActivationCode"], options);

            var result = await dialog.Result;

            // Operator precedence matters: `!` applies to `result?.Canceled`, then `?? false`
            // applies. A null result gives null, then false, and nothing happens. `Canceled ==
            // false` gives true, and the code is used. `Canceled == true` gives false.
            if (!result?.Canceled ?? false)
            {
                if (result.Data is string value)
                {
                    // A confirmed keyboard entry submits straight away, so the operator does not
                    // also have to press Activate.
                    enrollModel.Code = value;
                    await OnActivate();
                }
            }
        }

        public async Task OnActivate()
        {
            // Drops a second activation while one is running, for example a quick double submit or
            // a keyboard-dialog submit overlapping a form submit.
            if (working)
                return;

            errorMessage = null;
            working = true;

            try
            {
                var outcome = await enrollmentService.EnrollAsync(enrollModel.Code);

                // On a failed outcome, the service's message key is turned into display text. The
                // code is cleared so the next scan starts from an empty field. The early `return`
                // still runs the `finally` block.
                if (!outcome.Success)
                {
                    errorMessage = ResolveMessage(outcome.Message);
                    enrollModel.Code = null;
                    return;
                }

                await FinishEnrollmentAsync(outcome.ApiUrl);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are shown to the operator as their raw message rather than
                // a localized one.
                errorMessage = ex.Message;
            }
            finally
            {
                // Resetting in `finally` re-enables the field and buttons on every path. Rendering
                // goes through `InvokeAsync` because `OnActivate` can be reached from the keyboard
                // dialog flow as well as from the form.
                working = false;
                await InvokeAsync(StateHasChanged);
            }
        }

        private async Task FinishEnrollmentAsync(string apiUrl)
        {
            var first = await service.GetFirstAsync();
            // When no station settings exist, the module falls back to `Undefined`, which takes
            // the dialog-and-shutdown branch below.
            var module = first?.ModuleType ?? LicenseModuleType.Undefined;

            // These three module types can continue in the running app: reconnect notifications
            // and reload. Any other module needs a full restart.
            if (module == LicenseModuleType.ModulePOS ||
                module == LicenseModuleType.ModulePOSPremium ||
                module == LicenseModuleType.ModuleNotWaiterOrOrder)
            {
                try
                {
                    var signalRUrl = ShareLibrary.Helper.NormalizeUrl($"{apiUrl}/signalRHub");
                    await signalRNotificationsService.OnConnectAsync(signalRUrl);
                }
                catch (Exception ex)
                {
                    // A failed reconnect is only logged; the reload below still happens.
                    PosLog.Warn("Enrollment: no se pudo reconectar SignalR. " + ex.Message);
                }

                // `forceLoad: true` makes a full page load of the root, so startup runs again with
                // the new enrollment instead of doing an in-app route change.
                navigationManager.NavigateTo("./", true);
                return;
            }

            var parameters = new DialogParameters<InfoDialog>();
            parameters.Add(x => x.ContentText,
                $"{languageContainerService.Keys["TerminalActivated"]}. {languageContainerService.Keys["ApplicationMustBeRestarted"]}");
            parameters.Add(x => x.ButtonText, languageContainerService.Keys["Accept"]);
            parameters.Add(x => x.Color, Color.Success);

            // With no close button and backdrop clicks disabled, the dialog's own button is the
            // only way out, so the operator must acknowledge before shutdown.
            var options = new DialogOptions
            {
                CloseButton = false,
                MaxWidth = MaxWidth.Small,
                FullWidth = true,
                BackdropClick = false
            };

            var dialog = await dialogService.ShowAsync<InfoDialog>(
                languageContainerService.Keys["Information"],
                parameters,
                options);

            // Waits for the acknowledgement; the shutdown request is issued only after the dialog
            // closes.
            await dialog.Result;

            AppShutdown.Request();
        }

        /// <summary>
        /// Turns a service message key into display text. Blank input gives the generic
        /// `ActivationFailed` text. "NotEnrolled" deliberately reuses the `InvalidActivationCode`
        /// text. An unrecognized value such as "Timeout" is shown exactly as received.
        /// </summary>
        private string ResolveMessage(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
                return languageContainerService.Keys["ActivationFailed"];

            return message switch
            {
                "EmptyActivationCode" => languageContainerService.Keys["EmptyActivationCode"],
                "InvalidActivationCode" => languageContainerService.Keys["InvalidActivationCode"],
                "ActivationCodeNotFound" => languageContainerService.Keys["ActivationCodeNotFound"],
                "DataSaveError" => languageContainerService.Keys["DataSaveError"],
                "NotEnrolled" => languageContainerService.Keys["InvalidActivationCode"],
                _ => message
            };
        }

        /// <summary>
        /// Leaves the screen with a full reload of the root, the same navigation used after a
        /// successful module enrollment.
        /// </summary>
        public async Task OnCancel()
        {
            navigationManager.NavigateTo("./", true);
        }

        public void Dispose()
        {
            disposed = true;
            try
            {
                // The timer is stopped before it is disposed. Exceptions are swallowed so
                // component teardown is never interrupted here.
                scanFocusTimer?.Stop();
                scanFocusTimer?.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// The markup is built by hand. Sequence numbers must stay constant for each position
        /// across renders so the diff matches components, including the captured text field,
        /// instead of recreating them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Elevation", 25);
            builder.AddComponentParameter(2, "Style", "height:100%!important;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderForm);
            builder.CloseComponent();
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(4);
            // The form's submit event drives activation. The Activate button is
            // `ButtonType.Submit`, and pressing Enter in the field submits as well. No validator
            // is attached, so an empty code still reaches `EnrollAsync`.
            builder.AddComponentParameter(5, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, OnActivate));
            builder.AddComponentParameter(6, "Model", enrollModel);
            builder.AddComponentParameter(7, "Style", "height:100%!important;");
            // The `EditContext` argument is ignored; the card is rendered the same regardless of
            // form state.
            builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => RenderCard));
            builder.CloseComponent();
        }

        private void RenderCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(9);
            builder.AddComponentParameter(10, "Outlined", false);
            builder.AddComponentParameter(11, "Elevation", 0);
            builder.AddComponentParameter(12, "Style", "height:100%!important;");
            // Header, content and actions are nested fragments, each with its own builder and
            // sequence range.
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(14);
                card.AddAttribute(15, "CardHeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(16);
                    header.AddComponentParameter(17, "Typo", Typo.h6);
                    header.AddComponentParameter(18, "Color", Color.Primary);
                    header.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, languageContainerService.Keys["ActivateTerminal"])));
                    header.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(22);
                card.AddAttribute(23, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudGrid>(24);
                    content.AddComponentParameter(25, "Justify", Justify.Center);
                    content.AddAttribute(26, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(27);
                        grid.AddComponentParameter(28, "xs", 12);
                        grid.AddComponentParameter(29, "md", 8);
                        grid.AddAttribute(30, "ChildContent", (RenderFragment)RenderCodeEntry);
                        grid.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                card.CloseComponent();

                // The action sequence numbers start at 61, clear of the 31–59 range used by
                // `RenderCodeEntry`.
                card.OpenComponent<MudCardActions>(61);
                card.AddComponentParameter(62, "Class", "pt-4 pl-4");
                card.AddAttribute(63, "ChildContent", (RenderFragment)RenderActions);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderCodeEntry(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(31);
            builder.AddComponentParameter(32, "Typo", Typo.body1);
            builder.AddComponentParameter(33, "Class", "mb-4");
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, languageContainerService.Keys["ActivateTerminalHelp"])));
            builder.CloseComponent();

            // The field is bound manually through `Value` and `ValueChanged`.
            builder.OpenComponent<MudTextField<string>>(37);
            builder.AddComponentParameter(38, "Label", languageContainerService.Keys["ActivationCode"]);
            builder.AddComponentParameter(39, "Variant", Variant.Outlined);
            builder.AddComponentParameter(40, "InputMode", PosInput.ScanInputMode);
            // With `Immediate` false, `Code` is updated when the input commits (on change) rather
            // than on every keystroke.
            builder.AddComponentParameter(41, "Immediate", false);
            // Disabled while `working`, so typing or scanning cannot change the code
            // mid-enrollment.
            builder.AddComponentParameter(42, "Disabled", working);
            builder.AddComponentParameter(43, "Adornment", Adornment.End);
            builder.AddComponentParameter(44, "AdornmentIcon", KeyboardIcon);
            builder.AddComponentParameter(45, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOpenKeyboard));
            builder.AddComponentParameter(46, "Style", "font-size:1.5rem; letter-spacing:0.12em;");
            builder.AddComponentParameter(47, "Value", enrollModel.Code);
            builder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => enrollModel.Code = value));
            // Stores the live component instance that the focus timer targets.
            builder.AddComponentReferenceCapture(49, reference => codeInput = (MudTextField<string>)reference);
            builder.CloseComponent();

            // The alert appears only while a non-blank error is set; `OnActivate` clears it at the
            // start of each attempt.
            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                builder.OpenComponent<MudAlert>(50);
                builder.AddComponentParameter(51, "Severity", Severity.Error);
                builder.AddComponentParameter(52, "Class", "mt-4");
                builder.AddComponentParameter(53, "Dense", true);
                builder.AddAttribute(54, "ChildContent", (RenderFragment)(alert => alert.AddContent(55, errorMessage)));
                builder.CloseComponent();
            }

            // An indeterminate bar shows for the whole time `working` is true.
            if (working)
            {
                builder.OpenComponent<MudProgressLinear>(56);
                builder.AddComponentParameter(57, "Color", Color.Primary);
                builder.AddComponentParameter(58, "Indeterminate", true);
                builder.AddComponentParameter(59, "Class", "mt-4");
                builder.CloseComponent();
            }
        }

        private void RenderActions(RenderTreeBuilder builder)
        {
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "style", "text-align:right;");
            builder.AddAttribute(66, "class", "ml-auto");

            builder.OpenComponent<MudButton>(67);
            // `ButtonType.Button` keeps Cancel from submitting the enclosing form.
            builder.AddComponentParameter(68, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(69, "Variant", Variant.Filled);
            builder.AddComponentParameter(70, "Color", Color.Dark);
            builder.AddComponentParameter(71, "Size", Size.Large);
            builder.AddComponentParameter(72, "Class", "ma-1");
            builder.AddComponentParameter(73, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
            builder.AddComponentParameter(74, "Disabled", working);
            builder.AddAttribute(75, "ChildContent", (RenderFragment)(text => text.AddContent(76, languageContainerService.Keys["Cancel"])));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(78);
            // The only submit button, so a click reaches `OnActivate` through the form's
            // `OnSubmit`.
            builder.AddComponentParameter(79, "ButtonType", ButtonType.Submit);
            builder.AddComponentParameter(80, "Variant", Variant.Filled);
            builder.AddComponentParameter(81, "Color", Color.Primary);
            builder.AddComponentParameter(82, "Size", Size.Large);
            builder.AddComponentParameter(83, "Class", "ma-1");
            builder.AddComponentParameter(84, "StartIcon", ScanIcon);
            builder.AddComponentParameter(85, "Disabled", working);
            builder.AddAttribute(86, "ChildContent", (RenderFragment)(text => text.AddContent(87, languageContainerService.Keys["Activate"])));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Form model holding only the activation code string, which may be null before input or
        /// after a failed attempt.
        /// </summary>
        public class EnrollModel
        {
            public string Code { get; set; }
        }
    }
}
