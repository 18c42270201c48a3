/*
 * Renders the orders-monitor shell inside BlankLayout: a side drawer, a top app bar (menu button,
 * title, station name, connection chip) and a scrolling body area. On initialization it subscribes
 * to device connection status changes, starts the SignalR notification service, then loads station
 * settings. Those steps fill connStatus and stationSettings, which BuildRenderTree reads, and each
 * update asks for a re-render through InvokeAsync. openDrawer is shared by the menu button,
 * OpenDrawer and the drawer's OpenChanged callback. Dispose removes the status handler that
 * initialization added.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Pos.Services;
using ShareServices.ClientServices;
    using Microsoft.AspNetCore.SignalR.Client;

namespace Pos.Components.Layout.Monitor
{
    /// <summary>
    /// Nests this layout inside BlankLayout, which is why a BlankLayout instance can arrive as the
    /// cascading parameter below.
    /// </summary>
    [Microsoft.AspNetCore.Components.Layout(typeof(BlankLayout))]
    public class MainLayout : LayoutComponentBase, IDisposable
    {
        /// <summary>
        /// SVG path markup passed as the Icon parameter of MudBlazor components, one per constant,
        /// instead of a named icon.
        /// </summary>
        private const string MonitorIcon = "<path d=\"M20 3H4c-1.1 0-2 .9-2 2v11c0 1.1.9 2 2 2h3l-1 1v2h12v-2l-1-1h3c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 13H4V5h16v11z\"/>";
        private const string MenuIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>";
        private const string CircleIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2z\"/>";

        /// <summary>
        /// Supplied by the enclosing BlankLayout and cascaded on to Body in BuildRenderTree, so
        /// pages rendered here get the same instance.
        /// </summary>
        [CascadingParameter]
        public BlankLayout layout { get; set; }

        [Inject]
        private INotificationService notificationService { get; set; }

        [Inject]
        private ISignalRNotificationsService signalRNotificationsService { get; set; }

        [Inject]
        private IStationSettingsService stationSettingsService { get; set; }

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

        protected override async Task OnInitializedAsync()
        {
            // The handler is attached before StartAsync is awaited, so it is already in place when
            // the connection is started.
            notificationService.OnDeviceConnectionStatusChange += NotificationService_OnDeviceConnectionStatusChange;
            await signalRNotificationsService.StartAsync();
            // Runs after StartAsync completes, so station settings are requested only once the
            // notification service has started.
            await FetchData();
            await base.OnInitializedAsync();
        }

        public DBModel.StationSettingsTB? stationSettings { get; set; }
        public bool openDrawer { get; set; } = false;
        

        /// <summary>
        /// Starts at the enum's default, HubConnectionState.Disconnected, so the app bar shows the
        /// Offline chip until the first status event arrives.
        /// </summary>
        public HubConnectionState connStatus { get; set; }

        /// <summary>
        /// May be raised outside the renderer's synchronization context, so the re-render is
        /// marshalled through InvokeAsync; the returned task is not awaited, so the handler returns
        /// at once.
        /// </summary>
        private void NotificationService_OnDeviceConnectionStatusChange(HubConnectionState _connStatus)
        {
            connStatus = _connStatus;
            InvokeAsync(StateHasChanged);
        }

        private async Task FetchData()
        {
            try
            {
                try
                {
                    // ??= fetches only while stationSettings is null, so a repeat call after a
                    // successful load makes no service call. Any exception is swallowed and leaves
                    // the field null, which makes BuildRenderTree skip the station name.
                    stationSettings ??= await stationSettingsService.GetFirstAsync();
                }
                catch (Exception)
                {

                }
            }
            finally
            { 
                // In finally so the component re-renders whether the fetch succeeded, failed or
                // was skipped.
                await InvokeAsync(StateHasChanged);
            }

        }

        /// <summary>
        /// null toggles the drawer, and a value forces it. With openDrawer false, OpenDrawer() sets
        /// true, OpenDrawer() again sets false, and OpenDrawer(false) leaves it false.
        /// </summary>
        public async Task OpenDrawer(bool? openClose = null)
        {
            openDrawer = openClose ?? !openDrawer;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Undoes the subscription made in OnInitializedAsync so the notification service no longer
        /// calls into this component. Any exception while unsubscribing is ignored so disposal does
        /// not throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                notificationService.OnDeviceConnectionStatusChange -= NotificationService_OnDeviceConnectionStatusChange;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match each node across renders.
        /// A given number must keep its position when this tree is edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudLayout>(0);
            builder.AddAttribute(1, "Style", "height:100vh!important;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<PosDrawer>(3);
                layoutBuilder.AddAttribute(4, "Title", languageContainerService.Keys["OrdersMonitor"]);
                layoutBuilder.AddAttribute(5, "TitleIcon", MonitorIcon);
                layoutBuilder.AddAttribute(6, "RequireExitPermission", true);
                layoutBuilder.AddAttribute(7, "Open", openDrawer);
                // Keeps openDrawer in step when PosDrawer closes itself. Because the callback is
                // created with this as receiver, the layout re-renders after it runs.
                layoutBuilder.AddAttribute(8, "OpenChanged", EventCallback.Factory.Create<bool>(this, (bool value) =>
                {
                    openDrawer = value;
                }));
                layoutBuilder.AddAttribute(9, "NavContent", (RenderFragment)(navBuilder =>
                {
                    navBuilder.OpenComponent<PosNavLinks>(10);
                    navBuilder.CloseComponent();
                }));
                layoutBuilder.CloseComponent();

                layoutBuilder.OpenComponent<MudMainContent>(12);
                // The fixed 100vh height with overflow hidden keeps the page itself from
                // scrolling, so only the body div below scrolls.
                layoutBuilder.AddAttribute(13, "Style", "height:100vh!important;display:flex;flex-direction:column;overflow:hidden;");
                layoutBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(mainBuilder =>
                {
                    mainBuilder.OpenComponent<MudAppBar>(15);
                    mainBuilder.AddAttribute(16, "id", "headerId");
                    mainBuilder.AddAttribute(17, "Elevation", 2);
                    mainBuilder.AddAttribute(18, "Dense", false);
                    mainBuilder.AddAttribute(19, "Class", "kds-appbar");
                    mainBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(barBuilder =>
                    {
                        barBuilder.OpenComponent<MudIconButton>(21);
                        barBuilder.AddAttribute(22, "Icon", MenuIcon);
                        barBuilder.AddAttribute(23, "Color", Color.Inherit);
                        barBuilder.AddAttribute(24, "Size", Size.Large);
                        barBuilder.AddAttribute(25, "Class", "kds-appbar-icon");
                        // Calls OpenDrawer with no argument, so each click toggles the drawer.
                        barBuilder.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenDrawer()));
                        barBuilder.CloseComponent();

                        barBuilder.OpenComponent<MudText>(28);
                        barBuilder.AddAttribute(29, "Typo", Typo.h6);
                        barBuilder.AddAttribute(30, "Class", "ml-2");
                        barBuilder.AddAttribute(31, "Style", "font-weight:700;");
                        barBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(33, languageContainerService.Keys["OrdersMonitor"]);
                        }));
                        barBuilder.CloseComponent();

                        barBuilder.OpenComponent<MudSpacer>(35);
                        barBuilder.CloseComponent();

                        // Skipped when settings failed to load or the name is null, empty or
                        // whitespace, so the bar shows no empty text block.
                        if (!string.IsNullOrWhiteSpace(stationSettings?.Name))
                        {
                            barBuilder.OpenComponent<MudText>(36);
                            barBuilder.AddAttribute(37, "Typo", Typo.body2);
                            barBuilder.AddAttribute(38, "Class", "mr-3");
                            barBuilder.AddAttribute(39, "Style", "opacity:0.85;");
                            barBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(textBuilder =>
                            {
                                textBuilder.AddContent(41, stationSettings.Name);
                            }));
                            barBuilder.CloseComponent();
                        }

                        // Only Connected shows the Online chip. Every other state, including
                        // Connecting and Reconnecting, falls to the Offline chip.
                        if (connStatus == HubConnectionState.Connected)
                        {
                            // The casts to nullable types match the parameter types the chip
                            // component declares, since attributes are set by name without
                            // compile-time type conversion.
                            barBuilder.OpenComponent<MudChip<string>>(42);
                            barBuilder.AddAttribute(43, "Size", (Size?)Size.Small);
                            barBuilder.AddAttribute(44, "Color", (Color?)Color.Success);
                            barBuilder.AddAttribute(45, "Variant", (Variant?)Variant.Filled);
                            barBuilder.AddAttribute(46, "Icon", CircleIcon);
                            barBuilder.AddAttribute(47, "Class", "kds-conn-chip mr-2");
                            barBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(chipBuilder =>
                            {
                                chipBuilder.AddContent(49, languageContainerService.Keys["Online"]);
                            }));
                            barBuilder.CloseComponent();
                        }
                        else
                        {
                            // This branch uses its own sequence range (50–57, against 42–49 for
                            // Online), so switching state replaces the chip instead of patching
                            // the other one's attributes.
                            barBuilder.OpenComponent<MudChip<string>>(50);
                            barBuilder.AddAttribute(51, "Size", (Size?)Size.Small);
                            barBuilder.AddAttribute(52, "Color", (Color?)Color.Error);
                            barBuilder.AddAttribute(53, "Variant", (Variant?)Variant.Filled);
                            barBuilder.AddAttribute(54, "Icon", CircleIcon);
                            barBuilder.AddAttribute(55, "Class", "kds-conn-chip mr-2");
                            barBuilder.AddAttribute(56, "ChildContent", (RenderFragment)(chipBuilder =>
                            {
                                chipBuilder.AddContent(57, languageContainerService.Keys["Offline"]);
                            }));
                            barBuilder.CloseComponent();
                        }
                    }));
                    mainBuilder.CloseComponent();

                    mainBuilder.OpenElement(59, "div");
                    // flex:1 with min-height:0 lets this div shrink inside the column flex
                    // container, so long page content scrolls here while the app bar stays in
                    // view.
                    mainBuilder.AddAttribute(60, "style", "flex:1;min-height:0;overflow-y:auto;overflow-x:hidden;padding:8px 6px 4px;");
                    mainBuilder.OpenComponent<CascadingValue<BlankLayout>>(61);
                    mainBuilder.AddAttribute(62, "Value", layout);
                    mainBuilder.AddAttribute(63, "ChildContent", (RenderFragment)(bodyBuilder =>
                    {
                        bodyBuilder.AddContent(64, Body);
                    }));
                    mainBuilder.AddComponentParameter(65, "IsFixed", true); // BlankLayout's own instance: a re-render leaves the page's parameters alone
                    mainBuilder.CloseComponent();
                    mainBuilder.CloseElement();
                }));
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
