/*
 * Renders a page where the operator types or picks an activation code and enrolls the station with
 * the central server. Activation starts from the form submit or from a confirmed on-screen
 * keyboard dialog. OnActivate calls the enrollment service, shows failures as translated text
 * under the input and, on success, passes the returned API URL to FinishEnrollmentAsync. That step
 * reads the stored module type: mobile types reconnect SignalR and reload the main page, other
 * types show a dialog and request shutdown. A two-second timer keeps pulling focus back to the
 * code field until Dispose stops it, and the working flag disables the controls and blocks
 * re-entry.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Components.Components;
using Pos.Components.Layout;
using Pos.Services;
using ShareLibrary;
using ShareServices.ClientServices;
using System;
using System.Threading.Tasks;

namespace Pos.Components.Pages.ConnectionSettings
{
    [Layout(typeof(BlankLayout))]
    [Route("/connectionsettingsmain")]
    public class IndexMain : ComponentBase, IDisposable
    {
        [CascadingParameter]
        public BlankLayout layout { get; set; }
        [Inject]
        private IDialogService dialogService { get; set; }
        [Inject]
        private IJSRuntime jsRuntime { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private ILanguageContainerService languageContainerService { get; set; }
        [Inject]
        private IStationSettingsService service { get; set; }
        [Inject]
        private IEnrollmentService enrollmentService { get; set; }

        [Inject]
        private ISnackbar snackbar { get; set; }
        [Inject]
        private IConfiguration config { get; set; }
        [Inject]
        private ISignalRNotificationsService signalRNotificationsService { get; set; }

        // Input de código (MudTextField) y temporizador para devolverle el foco.
        private MudTextField<string> codeInput;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so any UI work from its
        /// handler has to go through InvokeAsync, as FocusCodeBox does.
        /// </summary>
        private System.Timers.Timer scanFocusTimer;
        /// <summary>
        /// Set at the start of Dispose and checked by FocusCodeBox, so a tick that fires during or
        /// after disposal returns without touching the component.
        /// </summary>
        private bool disposed;

        // El código de activación es lo único que se pide en el alta.
        public class EnrollModel
        {
            public string Code { get; set; }
        }

        /// <summary>
        /// The same instance is both the EditForm Model and the backing store for the text field's
        /// Value; OnActivate reads Code from it and sets it to null after a failed attempt.
        /// </summary>
        EnrollModel enrollModel { get; set; } = new EnrollModel();

        // Mensaje de estado a mostrar debajo del input (errores de validación
        // o fallo de enrolamiento). Se limpia al pulsar Activar.
        private string errorMessage { get; set; }

        // Indica si hay una activación en curso.
        private bool working { get; set; }

        /// <summary>
        /// The timer starts running as soon as it is created, but Elapsed first fires one interval
        /// later, so the first focus attempt comes about two seconds after initialization.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Re-focus periódico del input de código; se detiene al salir.
            scanFocusTimer = new System.Timers.Timer(2000) { AutoReset = true, Enabled = true };
            // Errors from the focus call are caught inside FocusCodeBox, so nothing escapes this
            // handler.
            scanFocusTimer.Elapsed += async (s, a) => await FocusCodeBox();

            await base.OnInitializedAsync();
        }

        private async Task FocusCodeBox()
        {
            // Skips ticks after disposal and while the app is not in the foreground, as reported
            // by HardwareShared.AppLifecycle.
            if (disposed || !HardwareShared.AppLifecycle.IsForeground)
                return;
            try
            {
                // codeInput stays null until the first render captures the reference, so early
                // ticks do nothing.
                if (codeInput != null)
                    await InvokeAsync(() => codeInput.FocusAsync());
            }
            catch (Exception)
            {
                // El foco es un mimo para el escáner, no debe romper nada.
            }
        }

        async Task OnOpenKeyboard()
        {
            var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Medium, FullWidth = true };

            // The dialog title reuses the same translated "ActivationCode" key as the input label.
            var dialog = await dialogService.ShowAsync<AlphanumericKeyboardDialog>(languageContainerService.Keys["ActivationCode"], options);
            var result = await dialog.Result;

            // A null result or a cancel leaves the code untouched. Only a non-canceled result
            // whose Data is a string is accepted, so a dialog closed with other data is ignored.
            if (!(result?.Canceled ?? true) && result.Data is string code)
            {
                enrollModel.Code = code;
                // Una llegada del teclado por pantalla equivale a teclear y
                // pulsar Activar: arranca el enrolamiento automáticamente.
                await OnActivate();
            }
        }

        // Valida y enrola el puesto contra el servidor central.
        public async Task OnActivate()
        {
            // Re-entry guard: a second submit, or a keyboard result arriving while an enrollment
            // is still awaiting, returns without starting another call.
            if (working)
                return;

            // The old error is cleared and working is set before the first await. When the call
            // comes from the form submit, the render Blazor runs when the handler yields then
            // shows the progress bar and disabled controls.
            errorMessage = null;
            working = true;

            try
            {
                // The raw code, which may be null or blank, is passed on with no local validation.
                // Checking it is left to the service, whose message codes ResolveMessage maps to
                // text.
                var outcome = await enrollmentService.EnrollAsync(enrollModel.Code);

                if (!outcome.Success)
                {
                    // Fallo esperado: se muestra en el formulario y se
                    // limpia el código para reintentar, sin abortar el UI.
                    errorMessage = ResolveMessage(outcome.Message);
                    // Because the field's Value is bound to enrollModel.Code, the next render
                    // shows an empty field ready for a new scan.
                    enrollModel.Code = null;
                    return;
                }

                // Only a successful outcome reaches here. On the desktop path this awaits the info
                // dialog, so working stays true and the controls stay disabled until that dialog
                // closes.
                await FinishEnrollmentAsync(outcome.ApiUrl);
            }
            catch (Exception ex)
            {
                // Excepción inesperada: se avisa y se espera un nuevo intento,
                // sin cerrar el input ni navegar.
                errorMessage = ex.Message;
            }
            finally
            {
                // Runs on success, on a handled failure and after an exception alike, so the
                // controls are always re-enabled. The explicit StateHasChanged makes the final
                // error or cleared state appear.
                working = false;
                await InvokeAsync(StateHasChanged);
            }
        }

        // Termina el alta ya completada en el servidor central. Móvil:
        // reconexión de SignalR y recarga de la pantalla principal.
        // Escritorio: se avisa de que la aplicación debe reiniciarse y se cierra.
        private async Task FinishEnrollmentAsync(string apiUrl)
        {
            // When no settings record exists, this falls back to WarehouseAssistant. That type is
            // not in the mobile list below, so the station takes the desktop path.
            var moduleType = (await service.GetFirstAsync())?.ModuleType ?? LicenseModuleType.WarehouseAssistant;
            // Only these three module types count as mobile; every other value shows the restart
            // dialog.
            bool movil = moduleType == LicenseModuleType.WarehouseMovileAssistant
                         || moduleType == LicenseModuleType.WarehouseMovileChainAssistant
                         || moduleType == LicenseModuleType.WarehouseMovileEditorAssistant;

            if (movil)
            {
                try
                {
                    // Reconecta SignalR a la API recibida en el enrolamiento.
                    string signalrUrl = ShareLibrary.Helper.NormalizeUrl(apiUrl + "/signalRHub");
                    await signalRNotificationsService.OnConnectAsync(signalrUrl);
                }
                catch (Exception signalrEx)
                {
                    // La reconexión no es imprescindible: se loguea y se continúa.
                    Helper.PosLog.Warn("Enrollment: no se pudo reconectar SignalR. " + signalrEx.Message);
                }
                // Recarga completa de la pantalla principal.
                navigationManager.NavigateTo("./", true);
            }
            else
            {
                // The message joins two translated keys with ". " to form a single sentence shown
                // in the dialog body.
                var parameters = new DialogParameters<InfoDialog>
                {
                    { x => x.ContentText, languageContainerService.Keys["TerminalActivated"] + ". " + languageContainerService.Keys["ApplicationMustBeRestarted"] },
                    { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                    { x => x.Color, Color.Success }
                };

                // With no close button and backdrop clicks ignored, the user has to leave the
                // dialog through its own button.
                var options = new DialogOptions { CloseButton = false, MaxWidth = MaxWidth.Small, FullWidth = true, BackdropClick = false };

                var dialog = await dialogService.ShowAsync<InfoDialog>(languageContainerService.Keys["Information"], parameters, options);
                // Awaiting Result only holds the flow until the dialog closes. The result is not
                // inspected, so shutdown is requested however the dialog ends.
                var result = await dialog.Result;

                // The desktop path ends here instead of navigating, because the page text tells
                // the user the application must restart.
                HardwareShared.AppShutdown.Request();
            }
        }

        // Traduce los códigos técnicos de EnrollmentOutcome a textos i18n;
        // los que ya son literales (mensajes locales) se muestran tal cual.
        private string ResolveMessage(string message)
        {
            // A null or blank message falls back to the generic "ActivationFailed" text.
            if (string.IsNullOrWhiteSpace(message))
                return languageContainerService.Keys["ActivationFailed"];

            // Known codes map to translation keys, and "NotEnrolled" reuses the invalid-code text.
            // Any other string is shown as given, so a message such as "Timeout connecting"
            // appears verbatim.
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

        // Navega a la pantalla principal
        public async Task OnCancel()
        {
            // forceLoad true makes the browser reload the main page fully instead of doing
            // client-side routing.
            navigationManager.NavigateTo("./", true);
        }

        public void Dispose()
        {
            // The flag is set before the timer is stopped, so a tick that is already running sees
            // it and exits.
            disposed = true;
            try
            {
                // Exceptions from stopping or disposing the timer are swallowed, so teardown of
                // the component never throws from here.
                scanFocusTimer?.Stop();
                scanFocusTimer?.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The render tree is built by hand. Each sequence number must stay constant for its
        /// position so the diffing can match frames, including the conditional alert and progress
        /// blocks.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Elevation", 25);
            builder.AddComponentParameter(2, "Style", "height:100%!important;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<EditForm>(4);
                // OnSubmit is used instead of OnValidSubmit, so every submit, including one
                // through the Activate button, calls OnActivate with no DataAnnotations validation
                // step.
                paper.AddComponentParameter(5, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, OnActivate));
                paper.AddComponentParameter(6, "Model", enrollModel);
                paper.AddComponentParameter(7, "Style", "height:100%!important;");
                // The EditContext argument is not used inside the form body.
                paper.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenComponent<MudCard>(9);
                    form.AddComponentParameter(10, "Outlined", false);
                    form.AddComponentParameter(11, "Elevation", 0);
                    form.AddComponentParameter(12, "Style", "height:100%!important;");
                    form.AddAttribute(13, "ChildContent", (RenderFragment)(card =>
                    {
                        // Cabecera
                        card.OpenComponent<MudCardHeader>(14);
                        // The header title is passed through the CardHeaderContent slot, not
                        // ChildContent.
                        card.AddAttribute(15, "CardHeaderContent", (RenderFragment)(header =>
                        {
                            header.OpenComponent<MudText>(16);
                            header.AddComponentParameter(17, "Typo", Typo.h6);
                            header.AddComponentParameter(18, "Color", Color.Primary);
                            header.AddAttribute(19, "ChildContent", (RenderFragment)(title =>
                                title.AddContent(20, languageContainerService.Keys["ActivateTerminal"])));
                            header.CloseComponent();
                        }));
                        card.CloseComponent();

                        // Contenido: ayuda, código, error y progreso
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
                                grid.AddAttribute(30, "ChildContent", (RenderFragment)(item =>
                                {
                                    item.OpenComponent<MudText>(31);
                                    item.AddComponentParameter(32, "Typo", Typo.body1);
                                    item.AddComponentParameter(33, "Class", "mb-4");
                                    item.AddAttribute(34, "ChildContent", (RenderFragment)(help =>
                                        help.AddContent(35, languageContainerService.Keys["ActivateTerminalHelp"])));
                                    item.CloseComponent();

                                    item.OpenComponent<MudTextField<string>>(37);
                                    item.AddComponentParameter(38, "Label", languageContainerService.Keys["ActivationCode"]);
                                    item.AddComponentParameter(39, "Variant", Variant.Outlined);
                                    item.AddComponentParameter(40, "InputMode", Helper.PosInput.ScanInputMode);
                                    // With Immediate off, the field pushes its text through
                                    // ValueChanged when it commits the value, not on every
                                    // keystroke.
                                    item.AddComponentParameter(41, "Immediate", false);
                                    // Typing is blocked while an enrollment is in progress.
                                    item.AddComponentParameter(42, "Disabled", working);
                                    item.AddComponentParameter(43, "Adornment", Adornment.End);
                                    item.AddComponentParameter(44, "AdornmentIcon", "<path d=\"M20 5H4c-1.1 0-1.99.9-1.99 2L2 17c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm-9 3h2v2h-2V8zm0 3h2v2h-2v-2zM8 8h2v2H8V8zm0 3h2v2H8v-2zm-1 2H5v-2h2v2zm0-3H5V8h2v2zm9 7H8v-2h8v2zm0-4h-2v-2h2v2zm0-3h-2V8h2v2zm3 3h-2v-2h2v2zm0-3h-2V8h2v2z\"/><path d=\"M0 0h24v24H0zm0 0h24v24H0z\" fill=\"none\"/>");
                                    // Clicking the end adornment opens the keyboard dialog, whose
                                    // accepted result starts activation right away.
                                    item.AddComponentParameter(45, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOpenKeyboard));
                                    item.AddComponentParameter(46, "Style", "font-size:1.5rem; letter-spacing:0.12em;");
                                    // Value and ValueChanged form a manual two-way binding on
                                    // enrollModel.Code, so codes set from the keyboard dialog or
                                    // cleared after a failure show up on the next render.
                                    item.AddComponentParameter(47, "Value", enrollModel.Code);
                                    item.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { enrollModel.Code = value; }));
                                    // Captures the field after render so FocusCodeBox can call
                                    // FocusAsync on it.
                                    item.AddComponentReferenceCapture(49, reference => codeInput = (MudTextField<string>)reference);
                                    item.CloseComponent();

                                    // The alert is rendered only when there is non-blank error
                                    // text, which OnActivate sets on failure and clears when a new
                                    // attempt starts.
                                    if (!string.IsNullOrWhiteSpace(errorMessage))
                                    {
                                        item.OpenComponent<MudAlert>(50);
                                        item.AddComponentParameter(51, "Severity", Severity.Error);
                                        item.AddComponentParameter(52, "Class", "mt-4");
                                        item.AddComponentParameter(53, "Dense", true);
                                        item.AddAttribute(54, "ChildContent", (RenderFragment)(alert =>
                                            alert.AddContent(55, errorMessage)));
                                        item.CloseComponent();
                                    }

                                    // The indeterminate progress bar is shown only while
                                    // OnActivate is running.
                                    if (working)
                                    {
                                        item.OpenComponent<MudProgressLinear>(56);
                                        item.AddComponentParameter(57, "Color", Color.Primary);
                                        item.AddComponentParameter(58, "Indeterminate", true);
                                        item.AddComponentParameter(59, "Class", "mt-4");
                                        item.CloseComponent();
                                    }
                                }));
                                grid.CloseComponent();
                            }));
                            content.CloseComponent();
                        }));
                        card.CloseComponent();

                        // Acciones: Cancelar y Activar
                        card.OpenComponent<MudCardActions>(61);
                        card.AddComponentParameter(62, "Class", "pt-4 pl-4");
                        card.AddAttribute(63, "ChildContent", (RenderFragment)(actions =>
                        {
                            actions.OpenElement(64, "div");
                            actions.AddAttribute(65, "style", "text-align:right;");
                            actions.AddAttribute(66, "class", "ml-auto");

                            actions.OpenComponent<MudButton>(67);
                            // ButtonType.Button keeps Cancel from submitting the form, so it
                            // navigates away without starting an activation.
                            actions.AddComponentParameter(68, "ButtonType", ButtonType.Button);
                            actions.AddComponentParameter(69, "Variant", Variant.Filled);
                            actions.AddComponentParameter(70, "Color", Color.Dark);
                            actions.AddComponentParameter(71, "Size", Size.Large);
                            actions.AddComponentParameter(72, "Class", "ma-1");
                            actions.AddComponentParameter(73, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                            // Cancel is disabled during activation too, so the page cannot be left
                            // while an enrollment call is pending.
                            actions.AddComponentParameter(74, "Disabled", working);
                            actions.AddAttribute(75, "ChildContent", (RenderFragment)(label =>
                                label.AddContent(76, languageContainerService.Keys["Cancel"])));
                            actions.CloseComponent();

                            actions.OpenComponent<MudButton>(78);
                            // As the form's submit button, this triggers EditForm's OnSubmit,
                            // which in turn calls OnActivate.
                            actions.AddComponentParameter(79, "ButtonType", ButtonType.Submit);
                            actions.AddComponentParameter(80, "Variant", Variant.Filled);
                            actions.AddComponentParameter(81, "Color", Color.Primary);
                            actions.AddComponentParameter(82, "Size", Size.Large);
                            actions.AddComponentParameter(83, "Class", "ma-1");
                            actions.AddComponentParameter(84, "StartIcon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M9.5,6.5v3h-3v-3H9.5 M11,5H5v6h6V5L11,5z M9.5,14.5v3h-3v-3H9.5 M11,13H5v6h6V13L11,13z M17.5,6.5v3h-3v-3H17.5 M19,5h-6v6 h6V5L19,5z M13,13h1.5v1.5H13V13z M14.5,14.5H16V16h-1.5V14.5z M16,13h1.5v1.5H16V13z M13,16h1.5v1.5H13V16z M14.5,17.5H16V19h-1.5 V17.5z M16,16h1.5v1.5H16V16z M17.5,14.5H19V16h-1.5V14.5z M17.5,17.5H19V19h-1.5V17.5z M22,7h-2V4h-3V2h5V7z M22,22v-5h-2v3h-3v2 H22z M2,22h5v-2H4v-3H2V22z M2,2v5h2V4h3V2H2z\"/>");
                            // Disabling the button adds to the re-entry guard in OnActivate by
                            // preventing a second click while the first call is running.
                            actions.AddComponentParameter(85, "Disabled", working);
                            actions.AddAttribute(86, "ChildContent", (RenderFragment)(label =>
                                label.AddContent(87, languageContainerService.Keys["Activate"])));
                            actions.CloseComponent();

                            actions.CloseElement();
                        }));
                        card.CloseComponent();
                    }));
                    form.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
