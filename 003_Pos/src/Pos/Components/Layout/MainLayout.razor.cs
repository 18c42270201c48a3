/*
 * Builds the POS application shell: a navigation drawer, an app bar with menu, search and
 * connection-status controls, and a page body wrapped in a loading overlay. OnInitializedAsync
 * first subscribes to the notification service's connection-state and new-order events, then
 * starts the SignalR service, then loads the front-end theme. Connection changes update connStatus
 * and trigger a re-render that swaps the status chip. New-order ids go straight to the
 * order-process service. The render tree is built by hand: BuildRenderTree chooses between the
 * layout and the overlay on the loading flag, and nested RenderFragment methods fill the drawer,
 * nav links, app bar and body. Dispose removes both event handlers.
 */
using AKSoftware.Localization.MultiLanguages;
using ShareServices.ClientServices;
using MudBlazor;
using Blazored.LocalStorage;
using DBModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace Pos.Components.Layout;

/// <summary>
/// The component is itself placed inside BlankLayout, and that layout's instance comes back in as
/// the cascading layout parameter.
/// </summary>
[Microsoft.AspNetCore.Components.Layout(typeof(BlankLayout))]
public class MainLayout : LayoutComponentBase, IDisposable
{
    /// <summary>
    /// SVG path markup strings, passed as the Icon or TitleIcon parameter of the MudBlazor
    /// components below.
    /// </summary>
    private const string RestaurantIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11 9H9V2H7v7H5V2H3v7c0 2.12 1.66 3.84 3.75 3.97V22h2.5v-9.03C11.34 12.84 13 11.12 13 9V2h-2v7zm5-3v8h2.5v8H21V2c-2.76 0-5 2.24-5 4z\"/>";
    private const string DashboardIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h8V3H3v10zm0 8h8v-6H3v6zm10 0h8V11h-8v10zm0-18v6h8V3h-8z\"/>";
    private const string FutureOrdersIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H4.99c-1.11 0-1.98.89-1.98 2L3 19c0 1.1.88 2 1.99 2H19c1.1 0 2-.9 2-2V5c0-1.11-.9-2-2-2zm0 12h-4c0 1.66-1.35 3-3 3s-3-1.34-3-3H4.99V5H19v10z\"/>";
    private const string MenuIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>";
    private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
    private const string CircleIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2z\"/>";

    /// <summary>
    /// Supplied by the enclosing BlankLayout and cascaded again around Body in RenderMainContent,
    /// so pages below this layout can still receive it.
    /// </summary>
    [CascadingParameter]
    public BlankLayout layout { get; set; }

    [Inject]
    private IDialogService dialogService { get; set; }

    [Inject]
    private Microsoft.JSInterop.IJSRuntime jsRuntime { get; set; }

    [Inject]
    NavigationManager navigationManager { get; set; }

    [Inject]
    private ILanguageContainerService languageContainerService { get; set; }

    [Inject]
    private IThemesService service { get; set; }

    [Inject]
    private ISignalRNotificationsService signalRNotificationsService { get; set; }

    [Inject]
    private INotificationService notificationService { get; set; }

    [Inject]
    private ISnackbar snackbar { get; set; }

    [Inject]
    private Microsoft.Extensions.Configuration.IConfiguration config { get; set; }

    [Inject]
    private Pos.Services.IOrderProcessService orderProcessService { get; set; }

    /// <summary>
    /// Stays null until GetFirstFrontAsync returns a non-null theme; RenderLayoutContent reads it
    /// with null-conditional access for that reason.
    /// </summary>
    public ThemesDTO themeModel { get; set; }

    /// <summary>
    /// Starts true, so the first render shows only the overlay. FetchData clears it in its finally
    /// block whether or not the theme load succeeded.
    /// </summary>
    bool loading = true;

    /// <summary>
    /// Handlers are attached before StartAsync, so connection-state changes raised while the
    /// connection starts can reach this component.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        notificationService.OnDeviceConnectionStatusChange += NotificationService_OnDeviceConnectionStatusChange;
        notificationService.OnNewOrderNotificationEvent += SignalRNotificationsService_NewOrderNotificationEvent;

        await signalRNotificationsService.StartAsync();

        // FetchData is started without being awaited, so initialization finishes while the theme
        // loads, and FetchData re-renders the component itself when it completes.
        FetchData();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The status can arrive outside the renderer's dispatcher, so StateHasChanged goes through
    /// InvokeAsync to redraw the Online/Offline chip.
    /// </summary>
    private void NotificationService_OnDeviceConnectionStatusChange(HubConnectionState _connStatus)
    {
        connStatus = _connStatus;
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Hands the order id to the order-process service without awaiting or inspecting a result.
    /// </summary>
    private void SignalRNotificationsService_NewOrderNotificationEvent(Guid orderId)
    {
        orderProcessService.NewOrderProcess(orderId);
    }

    /// <summary>
    /// Bound two-way to the drawer's Open parameter and toggled by the app bar menu button.
    /// </summary>
    public bool openDrawer { get; set; }
    private async Task FetchData()
    {

        loading = true;

        try
        {

            // Task.WhenAll over this single task awaits it, and .Result is read only after it has
            // completed.
            var themeModeltask = service.GetFirstFrontAsync();

            await Task.WhenAll(themeModeltask);

            var themeModelres = themeModeltask.Result;
            // A null result leaves any earlier themeModel in place instead of clearing it.
            if (themeModelres is not null)
                themeModel = themeModelres;
        }
        catch (Exception)
        {

        }
        finally
        {
            // Clearing loading and re-rendering in finally replaces the overlay with the layout
            // even when the theme call throws, in which case the logo is simply omitted.
            loading = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Holds the last state pushed by the notification service; RenderAppBarContent shows Online
    /// only when it equals Connected and Offline for every other state.
    /// </summary>
    public HubConnectionState connStatus { get; set; }

    /// <summary>
    /// Detaches the two handlers attached in OnInitializedAsync, so the notification service keeps
    /// no reference to a disposed layout.
    /// </summary>
    public void Dispose()
    {
        try
        {
            notificationService.OnNewOrderNotificationEvent -= SignalRNotificationsService_NewOrderNotificationEvent;
            notificationService.OnDeviceConnectionStatusChange -= NotificationService_OnDeviceConnectionStatusChange;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Opens the search dialog with no parameters and waits until it closes.
    /// </summary>
    async Task SearchOrder()
    {
        var parameters = new DialogParameters();

        // BackdropClick = false means the dialog closes only through its close button or its own
        // actions, not by clicking outside it.
        var options = new DialogOptions
        {
                CloseButton = true,
                MaxWidth = MaxWidth.Large,
                FullWidth = true,
                BackdropClick = false
        };

        var dialog = await dialogService.ShowAsync<Pos.Components.Components.SearchOrdersDialog>("Search Orders", parameters, options);
        var result = await dialog.Result;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Forces the first child of the app bar (id headerId) to auto height, overriding
        // MudBlazor's fixed toolbar height.
        builder.AddMarkupContent(0, "<style b-p3gmh3hb59>\r\n    #headerId > div:first-child { height: auto !important; }\r\n</style>");

        // While loading is true the layout is not rendered at all, so Body and its page are
        // created only after the theme fetch has finished.
        if (!loading)
        {
            builder.OpenComponent<MudLayout>(1);
            builder.AddComponentParameter(2, "Style", "height:100vh!important;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderLayoutContent);
            builder.CloseComponent();
        }

        // The overlay is always in the tree, and its visibility follows loading; ZIndex 9999 keeps
        // it above the drawer and app bar.
        builder.OpenComponent<MudOverlay>(4);
        builder.AddComponentParameter(5, "DarkBackground", true);
        builder.AddComponentParameter(6, "ZIndex", 9999);
        builder.AddComponentParameter(7, "AutoClose", false);
        builder.AddComponentParameter(8, "Visible", loading);
        // Lets the overlay write back to loading, though with AutoClose false it does not close
        // itself on a click.
        builder.AddComponentParameter(9, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { loading = value; }));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderLoadingContent);
        builder.CloseComponent();
    }

    private void RenderLayoutContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PosDrawer>(0);
        builder.AddComponentParameter(1, "Title", "Restaurant");
        builder.AddComponentParameter(2, "TitleIcon", RestaurantIcon);
        // ?? binds tighter than ?:, so a missing themeModel, a missing Logo or HasPicture false
        // all yield null; only a logo with a picture passes its FullUrl.
        builder.AddComponentParameter(3, "LogoUrl", themeModel?.Logo?.HasPicture ?? false ? themeModel.Logo.FullUrl : null);
        builder.AddComponentParameter(4, "Open", openDrawer);
        // Keeps openDrawer in step when the drawer closes itself, so the menu button's toggle
        // starts from the real state.
        builder.AddComponentParameter(5, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => { openDrawer = value; }));
        builder.AddAttribute(6, "NavContent", (RenderFragment)RenderNavContent);
        builder.CloseComponent();

        builder.OpenComponent<MudMainContent>(7);
        builder.AddComponentParameter(8, "Style", "height:100vh!important;display:flex;flex-direction:column;overflow:hidden;");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderMainContent);
        builder.CloseComponent();
    }

    private void RenderNavContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudNavLink>(0);
        builder.AddComponentParameter(1, "Href", "./");
        // NavLinkMatch.All makes the Dashboard link active only on the root path, not on every
        // path that starts with it.
        builder.AddComponentParameter(2, "Match", NavLinkMatch.All);
        builder.AddComponentParameter(3, "Icon", DashboardIcon);
        builder.AddComponentParameter(4, "IconColor", Color.Primary);
        builder.AddComponentParameter(5, "Class", "pos-nav-link mb-1");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Dashboard")));
        builder.CloseComponent();

        builder.OpenComponent<MudNavLink>(7);
        builder.AddComponentParameter(8, "Href", "./futureorders");
        builder.AddComponentParameter(9, "Icon", FutureOrdersIcon);
        builder.AddComponentParameter(10, "IconColor", Color.Secondary);
        builder.AddComponentParameter(11, "Class", "pos-nav-link mb-1");
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Future Orders")));
        builder.CloseComponent();
    }

    private void RenderMainContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAppBar>(0);
        builder.AddComponentParameter(1, "id", "headerId");
        builder.AddComponentParameter(2, "Elevation", 2);
        builder.AddComponentParameter(3, "Dense", false);
        builder.AddComponentParameter(4, "Class", "pos-appbar");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderAppBarContent);
        builder.CloseComponent();

        // A flex:1 box with min-height:0 inside the 100vh flex column scrolls the page body by
        // itself while the app bar stays in place.
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "style", "flex:1;min-height:0;overflow-y:auto;overflow-x:hidden;padding:8px 6px 4px;");
        // Carries the same scope attribute as the style element emitted in BuildRenderTree.
        builder.AddAttribute(8, "b-p3gmh3hb59");
        builder.OpenComponent<CascadingValue<BlankLayout>>(9);
        builder.AddComponentParameter(10, "Value", layout);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(0, Body)));
        builder.AddComponentParameter(12, "IsFixed", true); // BlankLayout's own instance: a re-render leaves the page's parameters alone
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderAppBarContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudIconButton>(0);
        builder.AddComponentParameter(1, "Icon", MenuIcon);
        builder.AddComponentParameter(2, "Color", Color.Inherit);
        builder.AddComponentParameter(3, "Size", Size.Large);
        builder.AddComponentParameter(4, "Class", "pos-appbar-icon");
        // Flips openDrawer; EventCallback re-renders this component after the handler, so the
        // drawer gets the new Open value.
        builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { openDrawer = !openDrawer; }));
        builder.CloseComponent();

        builder.OpenComponent<MudSpacer>(6);
        builder.CloseComponent();

        builder.OpenComponent<MudIconButton>(7);
        builder.AddComponentParameter(8, "Icon", SearchIcon);
        builder.AddComponentParameter(9, "Color", Color.Inherit);
        builder.AddComponentParameter(10, "Size", Size.Large);
        builder.AddComponentParameter(11, "Class", "pos-appbar-icon");
        // Passing the async SearchOrder method gives the button an awaited callback that runs
        // until the dialog closes.
        builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchOrder));
        builder.CloseComponent();

        // The two chips use separate sequence numbers (13 to 19 and 20 to 26), so the renderer
        // treats a switch between Online and Offline as replacing one chip with another rather
        // than updating it.
        if (connStatus == HubConnectionState.Connected)
        {
            builder.OpenComponent<MudChip<string>>(13);
            builder.AddComponentParameter(14, "Size", (Size?)Size.Small);
            builder.AddComponentParameter(15, "Color", (Color?)Color.Success);
            builder.AddComponentParameter(16, "Variant", (Variant?)Variant.Filled);
            builder.AddComponentParameter(17, "Icon", CircleIcon);
            builder.AddComponentParameter(18, "Class", "pos-conn-chip");
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Online")));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudChip<string>>(20);
            builder.AddComponentParameter(21, "Size", (Size?)Size.Small);
            builder.AddComponentParameter(22, "Color", (Color?)Color.Error);
            builder.AddComponentParameter(23, "Variant", (Variant?)Variant.Filled);
            builder.AddComponentParameter(24, "Icon", CircleIcon);
            builder.AddComponentParameter(25, "Class", "pos-conn-chip");
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Offline")));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Content of the overlay shown while loading: an indeterminate spinner above a dimmed text
    /// line.
    /// </summary>
    private void RenderLoadingContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(2, "Spacing", 3);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudProgressCircular>(0);
            content.AddComponentParameter(1, "Color", Color.Primary);
            content.AddComponentParameter(2, "Size", Size.Large);
            content.AddComponentParameter(3, "Indeterminate", true);
            content.CloseComponent();

            content.OpenComponent<MudText>(4);
            content.AddComponentParameter(5, "Typo", Typo.body2);
            content.AddComponentParameter(6, "Style", "opacity:0.7;");
            content.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Loading...")));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
