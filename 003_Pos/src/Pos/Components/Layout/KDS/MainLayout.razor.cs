/*
 * A page layout that, once initialized, subscribes to two events on the notification service,
 * starts the notifications service and loads the station settings. It then draws a full-height
 * MudLayout holding a PosDrawer, an app bar and a scrolling area with the routed page.
 * Connection-state events store the new HubConnectionState and trigger a re-render, so the app
 * bar's Online/Offline chip follows the connection. New-order events pass the order id straight to
 * the order process service. Dispose detaches both handlers, which must match the ones attached
 * during initialization.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;

namespace Pos.Components.Layout.KDS
{
    /// <summary>
    /// Being nested inside BlankLayout is what makes the enclosing BlankLayout instance arrive
    /// through the cascading parameter below.
    /// </summary>
    [Layout(typeof(BlankLayout))]
    public class MainLayout : LayoutComponentBase, IDisposable
    {
        /// <summary>
        /// The enclosing BlankLayout instance, which is cascaded again around Body so pages
        /// rendered in this layout receive the same instance.
        /// </summary>
        [CascadingParameter]
        public BlankLayout layout { get; set; }

        [Inject] IDialogService dialogService { get; set; }
        [Inject] IJSRuntime jsRuntime { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AKSoftware.Localization.MultiLanguages.ILanguageContainerService languageContainerService { get; set; }
        [Inject] ISnackbar snackbar { get; set; }
        [Inject] IConfiguration config { get; set; }

        /// <summary>
        /// Handlers are attached before StartAsync, so any event raised from then on reaches this
        /// component. If StartAsync throws, FetchData is skipped and the exception leaves
        /// initialization.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            notificationService.OnDeviceConnectionStatusChange += NotificationService_OnDeviceConnectionStatusChange;
            notificationService.OnNewOrderNotificationEvent += NotificationService_OnNewOrderNotificationEvent;
            await signalRNotificationsService.StartAsync();
            await FetchData();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Removing the handlers means the notification service no longer calls into this component
        /// after disposal; any exception while unsubscribing is swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                notificationService.OnDeviceConnectionStatusChange -= NotificationService_OnDeviceConnectionStatusChange;
                notificationService.OnNewOrderNotificationEvent -= NotificationService_OnNewOrderNotificationEvent;
            }
            catch (Exception) { }
        }

        [Inject]
        ShareServices.ClientServices.INotificationService notificationService { get; set; }
        [Inject]
        ShareServices.ClientServices.ISignalRNotificationsService signalRNotificationsService { get; set; }
        [Inject]
        Pos.Services.IOrderProcessService orderProcessService { get; set; }
        [Inject]
        Pos.Services.IStationSettingsService stationSettingsService { get; set; }
        /// <summary>
        /// InvokeAsync runs StateHasChanged on the component's dispatcher whatever thread raised
        /// the event; the returned task is not awaited.
        /// </summary>
        void NotificationService_OnDeviceConnectionStatusChange(HubConnectionState _connStatus)
        {
            connStatus = _connStatus;
            InvokeAsync(StateHasChanged);
        }
        /// <summary>
        /// Stays null until FetchData succeeds; rendering checks it with a null-conditional before
        /// showing the station name.
        /// </summary>
        public DBModel.StationSettingsTB stationSettings { get; set; }
        public bool openDrawer { get; set; } = false;
        /// <summary>
        /// Starts at the enum default, HubConnectionState.Disconnected, so the app bar shows
        /// Offline until the first status event arrives.
        /// </summary>
        public HubConnectionState connStatus { get; set; }

        /// <summary>
        /// Only hands the id to the order process service: the call is not awaited, its result is
        /// ignored and no re-render is requested here.
        /// </summary>
        void NotificationService_OnNewOrderNotificationEvent(Guid orderId)
        {
            orderProcessService.NewOrderProcess(orderId);
        }

        /// <summary>
        /// The null-coalescing assignment fetches only while stationSettings is null, so repeated
        /// calls reuse the loaded settings. A failed fetch is swallowed and leaves it null, yet the
        /// finally block still re-renders.
        /// </summary>
        async Task FetchData()
        {
            try
            {
                stationSettings = stationSettings ?? await stationSettingsService.GetFirstAsync();
            }
            catch (Exception) { }
            finally
            {
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// A null argument toggles the drawer and true or false forces it. For example, with
        /// openDrawer false, OpenDrawer() sets true, then OpenDrawer(true) keeps it true.
        /// </summary>
        public async Task OpenDrawer(bool? openClose = default)
        {
            openDrawer = openClose ?? !openDrawer;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Hand-built render tree. Each sequence number is a fixed literal that Blazor uses to
        /// match frames between renders, so numbers must stay unique and rise in source order when
        /// content is added.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudLayout>(0);
            builder.AddComponentParameter(1, "Style", "height:100vh!important;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<PosDrawer>(3);
                // The title is read from the language container on every render, so it follows the
                // current language.
                layoutBuilder.AddComponentParameter(4, "Title", (string)languageContainerService.Keys["KitchenDisplay"]);
                layoutBuilder.AddComponentParameter(5, "TitleIcon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M6.4,7C6.06,7.55,6,7.97,6,8.38C6,9.15,7,11,7,12c0,0.95-0.4,1.5-0.4,1.5H5.1c0,0,0.4-0.55,0.4-1.5c0-1-1-2.85-1-3.62 C4.5,7.97,4.56,7.55,4.9,7H6.4z M11.4,7C11.06,7.55,11,7.97,11,8.38C11,9.15,12,11,12,12c0,0.95-0.4,1.5-0.4,1.5h1.5 c0,0,0.4-0.55,0.4-1.5c0-1-1-2.85-1-3.62c0-0.41,0.06-0.83,0.4-1.38H11.4z M8.15,7c-0.34,0.55-0.4,0.97-0.4,1.38 c0,0.77,1,2.63,1,3.62c0,0.95-0.4,1.5-0.4,1.5h1.5c0,0,0.4-0.55,0.4-1.5c0-1-1-2.85-1-3.62c0-0.41,0.06-0.83,0.4-1.38H8.15z M21.47,6.5c0,0,0.13-1.06,0.13-1.5c0-1.65-1.35-3-3-3c-1.54,0-2.81,1.16-2.98,2.65L14.53,15H4.01c-0.6,0-1.09,0.53-1,1.13 C3.53,19.46,6.39,22,9.75,22c3.48,0,6.34-2.73,6.71-6.23l1.15-10.87C17.66,4.39,18.08,4,18.6,4c0.55,0,1,0.45,1,1 c0,0.3-0.1,1.25-0.1,1.25L21.47,6.5z\"/>");
                layoutBuilder.AddComponentParameter(6, "RequireExitPermission", true);
                layoutBuilder.AddComponentParameter(7, "Open", openDrawer);
                // Keeps openDrawer in step when PosDrawer opens or closes itself. Because the
                // callback is created with this as receiver, this component re-renders afterwards.
                layoutBuilder.AddComponentParameter(8, "OpenChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { openDrawer = value; }));
                layoutBuilder.AddAttribute(9, "NavContent", (RenderFragment)(navBuilder =>
                {
                    navBuilder.OpenComponent<PosNavLinks>(10);
                    navBuilder.CloseComponent();
                }));
                layoutBuilder.CloseComponent();
                layoutBuilder.AddMarkupContent(11, "\r\n\r\n    \r\n    ");
                layoutBuilder.OpenComponent<MudMainContent>(12);
                // A fixed viewport height with overflow hidden makes the inner div, not the page,
                // do the scrolling.
                layoutBuilder.AddComponentParameter(13, "Style", "height:100vh!important;display:flex;flex-direction:column;overflow:hidden;");
                layoutBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MudAppBar>(15);
                    contentBuilder.AddComponentParameter(16, "id", "headerId");
                    contentBuilder.AddComponentParameter(17, "Elevation", 2);
                    contentBuilder.AddComponentParameter(18, "Dense", false);
                    contentBuilder.AddComponentParameter(19, "Class", "kds-appbar");
                    contentBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(barBuilder =>
                    {
                        barBuilder.OpenComponent<MudIconButton>(21);
                        barBuilder.AddComponentParameter(22, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>");
                        barBuilder.AddComponentParameter(23, "Color", Color.Inherit);
                        barBuilder.AddComponentParameter(24, "Size", Size.Large);
                        barBuilder.AddComponentParameter(25, "Class", "kds-appbar-icon");
                        // Calls OpenDrawer with no argument, so each click toggles the drawer.
                        barBuilder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenDrawer()));
                        barBuilder.CloseComponent();
                        barBuilder.AddMarkupContent(27, "\r\n\r\n            ");
                        barBuilder.OpenComponent<MudText>(28);
                        barBuilder.AddComponentParameter(29, "Typo", Typo.h6);
                        barBuilder.AddComponentParameter(30, "Class", "ml-2");
                        barBuilder.AddComponentParameter(31, "Style", "font-weight:700;");
                        barBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(33, languageContainerService.Keys["KitchenDisplay"]);
                        }));
                        barBuilder.CloseComponent();
                        barBuilder.AddMarkupContent(34, "\r\n\r\n            ");
                        barBuilder.OpenComponent<MudSpacer>(35);
                        barBuilder.CloseComponent();
                        // The station name appears only after settings have loaded and only when
                        // Name is not null, empty or whitespace.
                        if (!string.IsNullOrWhiteSpace(stationSettings?.Name))
                        {
                            barBuilder.OpenComponent<MudText>(36);
                            barBuilder.AddComponentParameter(37, "Typo", Typo.body2);
                            barBuilder.AddComponentParameter(38, "Class", "mr-3");
                            barBuilder.AddComponentParameter(39, "Style", "opacity:0.85;");
                            barBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(textBuilder =>
                            {
                                textBuilder.AddContent(41, stationSettings.Name);
                            }));
                            barBuilder.CloseComponent();
                        }
                        // Only Connected gives the green Online chip. Every other state, including
                        // connecting or reconnecting, shows the red Offline chip with the same
                        // icon and classes.
                        if (connStatus == HubConnectionState.Connected)
                        {
                            barBuilder.OpenComponent<MudChip<string>>(42);
                            barBuilder.AddComponentParameter(43, "Size", (Size?)Size.Small);
                            barBuilder.AddComponentParameter(44, "Color", (Color?)Color.Success);
                            barBuilder.AddComponentParameter(45, "Variant", (Variant?)Variant.Filled);
                            barBuilder.AddComponentParameter(46, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2z\"/>");
                            barBuilder.AddComponentParameter(47, "Class", "kds-conn-chip mr-2");
                            barBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(chipBuilder =>
                            {
                                chipBuilder.AddContent(49, languageContainerService.Keys["Online"]);
                            }));
                            barBuilder.CloseComponent();
                        }
                        else
                        {
                            // This branch uses its own sequence numbers, so switching between
                            // Online and Offline replaces the chip instead of patching it.
                            barBuilder.OpenComponent<MudChip<string>>(50);
                            barBuilder.AddComponentParameter(51, "Size", (Size?)Size.Small);
                            barBuilder.AddComponentParameter(52, "Color", (Color?)Color.Error);
                            barBuilder.AddComponentParameter(53, "Variant", (Variant?)Variant.Filled);
                            barBuilder.AddComponentParameter(54, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2z\"/>");
                            barBuilder.AddComponentParameter(55, "Class", "kds-conn-chip mr-2");
                            barBuilder.AddAttribute(56, "ChildContent", (RenderFragment)(chipBuilder =>
                            {
                                chipBuilder.AddContent(57, languageContainerService.Keys["Offline"]);
                            }));
                            barBuilder.CloseComponent();
                        }
                    }));
                    contentBuilder.CloseComponent();
                    contentBuilder.AddMarkupContent(58, "\r\n\r\n        \r\n        ");
                    // flex:1 with min-height:0 lets this div shrink inside the column flex
                    // container, so tall page content scrolls within it beneath the app bar.
                    contentBuilder.OpenElement(59, "div");
                    contentBuilder.AddAttribute(60, "style", "flex:1;min-height:0;overflow-y:auto;overflow-x:hidden;padding:8px 6px 4px;");
                    contentBuilder.OpenComponent<CascadingValue<BlankLayout>>(61);
                    contentBuilder.AddComponentParameter(62, "Value", layout);
                    contentBuilder.AddComponentParameter(63, "ChildContent", (RenderFragment)(bodyBuilder =>
                    {
                        // Body is the routed page content this layout wraps.
                        bodyBuilder.AddContent(64, Body);
                    }));
                    contentBuilder.AddComponentParameter(65, "IsFixed", true); // BlankLayout's own instance: a re-render leaves the page's parameters alone
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                }));
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
