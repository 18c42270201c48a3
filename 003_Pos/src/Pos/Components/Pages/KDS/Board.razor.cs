/*
 * Blazor kitchen-display page that shows one tab per order status, each with a count badge and a
 * card list of that status's orders. On initialization it subscribes to order notifications,
 * starts the notification connection, checks the KitchenDisplay permission and loads per-status
 * totals. Each notification re-runs the same fetch on a background task, and a one-slot gate makes
 * overlapping fetches skip rather than queue. Rendering waits for the first fetch, then draws
 * either the tab board or a no-permission alert. Dispose flags the component and detaches the
 * handlers so later callbacks stop touching it.
 */
using DBModel.Models;
using MudBlazor;
using ShareServices.ClientServices;
using Pos.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using DBModel;
using DBModel.Enums;
using DBModel.Extensions;
using Microsoft.JSInterop;
using AKSoftware.Localization.MultiLanguages;
using Microsoft.Extensions.Configuration;
using Pos.Components.Layout;
using Pos.Components.Layout.KDS;
using ShareLibrary;

namespace Pos.Components.Pages.KDS;

[Microsoft.AspNetCore.Components.Layout(typeof(Layout.KDS.MainLayout))]
[Route("/kds")]
[Route("/kds/{tabidx:int}")]
public class Board : ComponentBase, IDisposable
{
    // ********************************** Parameters *********************
    [CascadingParameter] public BlankLayout layout { get; set; }
    /// <summary>
    /// Zero-based index into BoardStatuses picked from the route, so /kds/2 opens the Cooking tab
    /// (0 Undefined, 1 Waiting, 2 Cooking); it is also overwritten when the user switches tabs.
    /// </summary>
    [Parameter] public int tabidx { get; set; }
    private MudTabs _tabs;

    /// <summary>
    /// The order of this array is the order of the tabs and of the panel models built in FetchData.
    /// Undefined has no dedicated label or color and falls to the default arms of GetTabLabel and
    /// GetOrderStatusColor.
    /// </summary>
    public static readonly OrderStatus[] BoardStatuses =
    [
        OrderStatus.Undefined,
        OrderStatus.Waiting,
        OrderStatus.Cooking,
        OrderStatus.Ready,
        OrderStatus.OutForDelivery,
        OrderStatus.Served,
        OrderStatus.Completed
    ];

    // ********************************** Parameters *********************

    // ********************************** Injects *********************
    [Inject] private IDialogService dialogService { get; set; }
    [Inject] private IJSRuntime jsRuntime { get; set; }
    [Inject] private NavigationManager navigationManager { get; set; }
    [Inject] private ILanguageContainerService languageContainerService { get; set; }
    [Inject] private IOrderService service { get; set; }
    [Inject] private ISnackbar snackbar { get; set; }
    [Inject] private IConfiguration config { get; set; }
    [Inject] private IStationSettingsService stationSettingsService { get; set; }
    [Inject] private ICheckPermissionsService checkPermissionsService { get; set; }
    [Inject] private ISignalRNotificationsService signalRNotificationsService { get; set; }
    [Inject] private INotificationService notificationService { get; set; }

    // ********************************** Injects *********************

    // ********************************** Properties *********************
    private StationSettingsTB stationSettings { get; set; }
    /// <summary>
    /// This initial date window is replaced on every FetchData, so the query always covers one day
    /// either side of the moment it runs.
    /// </summary>
    private GenericModel<OrderDTOMini> model { get; set; } = new()
    {
        FromDate = DateTime.Now.AddDays(-1), ToDate = DateTime.Now.AddDays(1)
    };

    private List<OrdersTabPanelsModel> lTabPanels { get; set; }
    public bool showModule { get; set; } = false;
    public bool loaded { get; set; } = false; 
    private bool disposed;
    /// <summary>
    /// Initial and maximum count of one: at most one FetchData does work at a time.
    /// </summary>
    private readonly SemaphoreSlim _fetchGate = new(1, 1);

    protected override async Task OnInitializedAsync()
    {
        // Suscribir a eventos estáticos 
        notificationService.OnNewOrderNotificationEvent += SignalRNotificationsService_OrderNotificationEvent; // Nuevo pedido
        notificationService.OnChangeOrderStatusNotificationEvent += SignalRNotificationsService_OrderNotificationEvent; // Cambio status pedido
        notificationService.OnChangeOrderItemNotificationEvent += SignalRNotificationsService_OrderNotificationEvent; // Cambio lin. ped

        // The handlers are attached above before the connection starts, so any notification raised
        // once it is running reaches this component.
        await signalRNotificationsService.StartAsync();

        try
        {
            // If the check throws, showModule stays false and the page renders the warning alert
            // instead of the board.
            showModule = await checkPermissionsService.CheckPermission(RolePermissionType.KitchenDisplay, true);
        }
        catch (Exception)
        {
        }

        // Until this completes, loaded is false and the render tree holds only the style block.
        await FetchData();
        await base.OnInitializedAsync();
    }

    private void SignalRNotificationsService_OrderNotificationEvent(Guid orderId)
    {
        // Event handlers return void, so the fetch is started without awaiting it and its
        // exceptions are swallowed here. The orderId is not used; every notification refreshes all
        // status totals.
        _ = Task.Run(async () => 
        {
            try
            {
                await FetchData();
            }
            catch (Exception)
            {
            }
        });
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender && _tabs != null)
        {
            try
            {
                // Errors are ignored, for example when tabidx is outside the number of panels.
                _tabs.ActivatePanel(tabidx, false);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task FetchData()
    {
        var acquired = false;
        try
        {
            if (disposed)
            {
                return;
            }
            // A zero timeout returns false at once if another fetch holds the gate, so a
            // notification that arrives mid-fetch is dropped rather than queued.
            if (!await _fetchGate.WaitAsync(0))
            {
                return; // hay un fetch en curso: skip
            }
            acquired = true;

            // The panel models are created once and reused afterwards, so KdsOrderCards keep
            // receiving the same instances and only Total changes on later fetches.
            if (!(lTabPanels?.Count > 0))
            {
                lTabPanels = BoardStatuses.Select(s => new OrdersTabPanelsModel { OrderStatus = s }).ToList();
            }

            //StationsSettings
            stationSettings ??= await stationSettingsService.GetFirstAsync();

            //Reset model
            model.Reload = false;
            model.ErrorMsg = null;
            model.Data = new OrderDTOMini();
            model.OrderTypes = stationSettings?.OrderTypes;
            model.ParentId = stationSettings?.LocationId;
            model.KdsOnly = true;
            model.FromDate = DateTime.Now.AddDays(-1);
            model.ToDate = DateTime.Now.AddDays(1);

            // The service returns a total per status. Statuses absent from the result get 0, so
            // with only Waiting=3 and Cooking=1 returned, every other tab shows no badge. A null
            // result leaves the previous totals untouched.
            var orders = await service.GetOrdersAmoutByStatusAsync(model);

            if (orders != null)
            {
                foreach (var item in lTabPanels)
                    item.Total = orders.FirstOrDefault(x => x.OrderStatus == item.OrderStatus)?.Total ?? 0;
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // Set in finally, also on failure or an early return, so the page leaves its blank
            // state even when the query fails.
            loaded = true;
            try
            {
                // Release only what this call took: releasing a gate held by another fetch would
                // raise its count above the maximum of one and throw.
                if (acquired)
                {
                    _fetchGate.Release();
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (!disposed)
                {
                    // InvokeAsync is needed because this can run on a Task.Run thread started by a
                    // notification rather than on the renderer's context.
                    await InvokeAsync(StateHasChanged);
                }
            }
            catch (Exception)
            {
            }
        }
    }


    public string GetTabLabel(OrderStatus orderStatus)
    {
        // Localized text comes from the language keys; any other value, including Undefined, uses
        // the enum's description.
        return orderStatus switch
        {
            OrderStatus.Waiting => languageContainerService.Keys["Waiting"],
            OrderStatus.Cooking => languageContainerService.Keys["Cooking"],
            OrderStatus.Ready => languageContainerService.Keys["Ready"],
            OrderStatus.OutForDelivery => languageContainerService.Keys["OutForDelivery"],
            OrderStatus.Served => languageContainerService.Keys["Served"],
            OrderStatus.Completed => languageContainerService.Keys["Completed"],
            _ => orderStatus.GetDescription()
        };
    }

    public Color GetOrderStatusColor(OrderStatus orderStatus)
    {
        // Badge colors per status; unmatched values such as Undefined get Dark.
        return orderStatus switch
        {
            OrderStatus.Waiting => Color.Error,
            OrderStatus.Cooking => Color.Warning,
            OrderStatus.Ready => Color.Success,
            OrderStatus.OutForDelivery => Color.Info,
            OrderStatus.Served => Color.Secondary,
            OrderStatus.Completed => Color.Default,
            _ => Color.Dark
        };
    }

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Emitted on every render, even before loading, so the MudBlazor tab panels fill the
        // available height.
        builder.AddMarkupContent(0, "<style>\r\n    .mud-tabs-panels {\r\n        height: 100%;\r\n    }\r\n</style>");
        if (!loaded)
        {
            return;
        }

        // Permission decides between the board inside a MudPaper and the warning alert below; the
        // early return keeps the alert out of the tree.
        if (showModule)
        {
            builder.OpenComponent<MudPaper>(1);
            builder.AddComponentParameter(2, "Elevation", 25);
            builder.AddComponentParameter(3, "Style", "height:100%!important;");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildCard);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudAlert>(30);
        builder.AddComponentParameter(31, "Severity", Severity.Warning);
        builder.AddComponentParameter(32, "Dense", true);
        builder.AddComponentParameter(33, "Class", "mt-1");
        builder.AddAttribute(34, "ChildContent", (RenderFragment)(alertBuilder =>
        {
            // Alert text is a localized message shown when the KitchenDisplay permission check
            // failed or returned false.
            alertBuilder.AddContent(35, languageContainerService.Keys["msgNonPermissions"]);
        }));
        builder.CloseComponent();
    }

    private void BuildCard(RenderTreeBuilder builder)
    {
        // Card without border or elevation whose content is the tab strip from BuildTabs.
        builder.OpenComponent<MudCard>(5);
        builder.AddComponentParameter(6, "Outlined", false);
        builder.AddComponentParameter(7, "Elevation", 0);
        builder.AddComponentParameter(8, "Style", "height:100%!important;");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<MudCardContent>(10);
            cardBuilder.AddComponentParameter(11, "Class", "pa-2");
            cardBuilder.AddAttribute(12, "ChildContent", (RenderFragment)BuildTabs);
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildTabs(RenderTreeBuilder builder)
    {
        // Guards against rendering before FetchData has created the panel models.
        if (!(lTabPanels?.Count > 0))
        {
            return;
        }

        builder.OpenComponent<MudTabs>(13);
        builder.AddComponentParameter(14, "Elevation", 2);
        builder.AddComponentParameter(15, "Rounded", false);
        builder.AddComponentParameter(16, "Outlined", true);
        builder.AddComponentParameter(17, "ApplyEffectsToContainer", true);
        builder.AddComponentParameter(18, "Style", "height:100%!important;");
        // The tab of /kds/{tabidx}: OnAfterRenderAsync's first render comes before the tabs exist (they wait for FetchData)
        builder.AddComponentParameter(30, "ActivePanelIndex", tabidx);
        // Keeps tabidx in step with the user's selection so a later re-render passes back the
        // current tab instead of the route value; the URL is not changed.
        builder.AddComponentParameter(31, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, index => tabidx = index));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)BuildTabPanels);
        // Stores the tabs instance that OnAfterRenderAsync checks and activates.
        builder.AddComponentReferenceCapture(29, value => _tabs = (MudTabs)value);
        builder.CloseComponent();
    }

    private void BuildTabPanels(RenderTreeBuilder builder)
    {
        foreach (var tabPanelsModel in lTabPanels)
        {
            builder.OpenComponent<MudTabPanel>(20);
            builder.AddComponentParameter(21, "Style", "height:100%!important;");
            builder.AddComponentParameter(22, "Class", "mx-2");
            builder.AddComponentParameter(23, "Text", GetTabLabel(tabPanelsModel.OrderStatus));
            // Null when the total is zero so no badge shows on that tab.
            builder.AddComponentParameter(24, "BadgeData", tabPanelsModel.Total > 0 ? (object)tabPanelsModel.Total : null);
            builder.AddComponentParameter(25, "BadgeColor", GetOrderStatusColor(tabPanelsModel.OrderStatus));
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(panelBuilder =>
            {
                // Each panel hosts the order cards for its status model.
                panelBuilder.OpenComponent<KdsOrderCards>(27);
                panelBuilder.AddComponentParameter(28, "tabPanelModel", tabPanelsModel);
                panelBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    #endregion

    #region Component L.C.

    public void Dispose()
    {
        // Set first so a fetch already in flight skips its final StateHasChanged and any fetch
        // started later returns at once.
        disposed = true;
        // Remover event handlers
        try
        {
            notificationService.OnNewOrderNotificationEvent -= SignalRNotificationsService_OrderNotificationEvent; // Nuevo pedido
            notificationService.OnChangeOrderStatusNotificationEvent -= SignalRNotificationsService_OrderNotificationEvent; // Cambio status pedido
            notificationService.OnChangeOrderItemNotificationEvent -= SignalRNotificationsService_OrderNotificationEvent; // Cambio lin. ped
        }
        catch (Exception)
        {
        }
    }

    #endregion
}
