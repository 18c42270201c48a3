/*
 * Edits one printer record as a Blazor component. It loads the installed printers and the virtual
 * printer types, lets the user set name, path, paper size, type and the disabled flag, and saves
 * through the printer settings service. Initialization runs FetchData, which first asks for
 * Bluetooth permission on newer Android, then fills both lists and adds the record's current
 * network path if the scan did not return it. The render tree is built by hand from nested builder
 * methods. SaveData, OnPrintTest and OnOpenDrawer all check the captured validator before they
 * act, and results go back to the parent through OnSubmit.
 */
using System.Linq.Expressions;
using AKSoftware.Localization.MultiLanguages;
using Blazored.FluentValidation;
using DBModel;
using HardwareShared;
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
using ShareServices.ClientServices;

namespace Pos.Components.Pages.PrinterSettings;

/// <summary>
/// The component holds its own copies of the printer lists and edits the PrinterTB passed in as
/// data directly, so field changes land on the parent's object before any save happens.
/// </summary>
public class AddEdit : ComponentBase, IDisposable
{
    /// <summary>
    /// Assigned by the component reference capture inside the EditForm during rendering, so it is
    /// null until the first render finishes. The buttons that call ValidateAsync on it exist only
    /// after that render.
    /// </summary>
    private FluentValidationValidator _fluentValidation;

    #region Injects

    /// <summary>
    /// Receives the saved record returned by the service after a successful save, or null from
    /// Cancel. The parent can tell the two outcomes apart by checking for null.
    /// </summary>
    [Parameter] public EventCallback<PrinterTB> OnSubmit { get; set; }
    [CascadingParameter] public PosScreenLayout? layout { get; set; }
    [Inject] IPrinterSettingsService service { get; set; }
    [Inject] IVirtualPrinterService virtualPrinterService { get; set; }
    /// <summary>
    /// Filled once by FetchData and then reused. Rescan does not refresh it. The Type select
    /// renders one item per entry, and a null or empty list gives a select with no items.
    /// </summary>
    public List<VirtualPrinterDTO> VirtualPrinters { get; set; }
    [Inject] IPrintDocumentsService printDocumentsService { get; set; }
    [Inject] ICashDrawerService cashDrawerService { get; set; }
    [Inject] IDialogService dialogService { get; set; }
    [Inject] IJSRuntime jsRuntime { get; set; }
    [Inject] NavigationManager navigationManager { get; set; }
    [Inject] ILanguageContainerService languageContainerService { get; set; }
    [Inject] ISnackbar snackbar { get; set; }
    [Inject] IConfiguration config { get; set; }
    #endregion

    #region Properties
    /// <summary>
    /// The record being edited. If the parent passes null, FetchData replaces it with a new
    /// PrinterTB so the form can still render. BuildRenderTree draws an empty paper until that
    /// happens.
    /// </summary>
    [Parameter] public PrinterTB data { get; set; }
    /// <summary>
    /// Null means not loaded yet, or a scan is in progress. An empty list means a scan finished
    /// with no printers. Only the empty case shows the "NoPrintersFound" alert.
    /// </summary>
    public List<PrinterDeviceInfo> InstalledPrinters { get; set; }
    /// <summary>
    /// True while Rescan is running. It disables the scan button and shows the progress spinner.
    /// </summary>
    public bool Scanning { get; set; }

    // Manual IP / Port (used on Android for Wi-Fi printers)
    public string ManualIp { get; set; }
    /// <summary>
    /// Starts at the library's default raw port. AddManualNetworkPrinter puts it back to that
    /// default when the typed value falls outside 1 to 65535.
    /// </summary>
    public int ManualPort { get; set; } = AndroidPrinterPath.DefaultRawPort;

    /// <summary>
    /// Checked at render time, and it controls whether the Wi-Fi entry panel appears in the grid.
    /// </summary>
    public bool IsAndroid => OperatingSystem.IsAndroid();
    #endregion

    #region Base Methods

    /// <summary>
    /// FetchData is started without being awaited, so the first render can happen before the lists
    /// are loaded. FetchData ends by calling StateHasChanged through InvokeAsync, which redraws the
    /// form with the loaded data.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        FetchData();
        base.OnInitialized();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {

    }

    #endregion
    #region Custom Methods

    /// <summary>
    /// Loads the form's data in a fixed order. Bluetooth permission comes first so the device scan
    /// can see Bluetooth printers. The scan and the virtual printer list are fetched only if they
    /// are not already populated. Then data is made non-null, and the current network path is added
    /// to the list. Any exception still leaves data non-null so the form renders, and the message
    /// appears in a snackbar.
    /// </summary>
    private async Task FetchData()
    {
        try
        {
            await EnsureBluetoothPermissionAsync();

            // A populated list is kept as it is. A null result from the service becomes an empty
            // list, which shows the "no printers" alert instead of a spinner-less blank select.
            InstalledPrinters = InstalledPrinters?.Count > 0
                ? InstalledPrinters
                : (await service.GetInstalledPrinters()) ?? new List<PrinterDeviceInfo>();

            VirtualPrinters = VirtualPrinters?.Count > 0
               ? VirtualPrinters
               : await virtualPrinterService.GetAllAsync();

            data = data ?? new PrinterTB();
            // Runs after data is guaranteed non-null, because it reads data.PrinterPath. This lets
            // a saved network printer that the scan did not return still appear as a selectable
            // item.
            EnsureNetworkPrinterListed();
        }
        catch (Exception ex)
        {
            data = data ?? new PrinterTB();
            snackbar.Add(ex.Message, MudBlazor.Severity.Error);
        }
        finally
        {
            // Runs on success and on failure, so the page always redraws once loading ends.
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Clears the list and sets Scanning before the first redraw, so the select empties, the button
    /// is disabled and the spinner shows. Rescan does not call EnsureNetworkPrinterListed. A
    /// manually added or saved network entry is no longer in the list afterwards, and the select
    /// label then falls back to the raw path through ToStringFunc.
    /// </summary>
    private async Task Rescan()
    {
        Scanning = true;
        InstalledPrinters = null;
        await InvokeAsync(StateHasChanged);
        // Any exception is discarded. InstalledPrinters then stays null, so neither items nor the
        // "NoPrintersFound" alert are shown until the next successful scan.
        try
        {
            await EnsureBluetoothPermissionAsync();
            InstalledPrinters = (await service.GetInstalledPrinters()) ?? new List<PrinterDeviceInfo>();
        }
        catch
        {
        }
        finally
        {
            // The finally block clears the scanning flag and redraws even when the scan throws, so
            // the button cannot stay disabled.
            Scanning = false;
            await InvokeAsync(StateHasChanged);

        }
    }


    /// <summary>
    /// Runs as the EditForm's OnSubmit handler, so both Submit-type Save buttons reach it. The
    /// loading call before the try is paired with the one in finally, which runs after validation
    /// failure, a null save result or an exception.
    /// </summary>
    protected async Task SaveData()
    {
        await layout.ShowHideLoading();
        try
        {
            if (await _fluentValidation.ValidateAsync())
            {
                // The foreign key is copied from the selected DTO just before saving. Clearing the
                // Type select therefore saves a null VirtualPrinterId.
                data.VirtualPrinterId = data.VirtualPrinter?.Id;
                var returnValue = await service.SaveAsync(data);
                // A null return from SaveAsync is treated as a failed save. The parent is notified
                // only when a record comes back.
                if (returnValue != null)
                {
                    snackbar.Add(languageContainerService.Keys["DataSaveSuccessfully"], MudBlazor.Severity.Success);
                    await OnSubmit.InvokeAsync(returnValue);
                }
                else
                    snackbar.Add(languageContainerService.Keys["DataSaveError"], MudBlazor.Severity.Error);
            }
            else
                snackbar.Add(languageContainerService.Keys["ValidationFormError"], MudBlazor.Severity.Error);
        }
        catch (Exception ex)
        {
            snackbar.Add(ex.Message, MudBlazor.Severity.Error);
        }
        finally
        {
            await layout.ShowHideLoading();
        }
    }

    /// <summary>
    /// Validates the form, then prints a test receipt using the unsaved values in data, so the
    /// settings can be tried before saving. An invalid form does nothing here and shows no
    /// snackbar, unlike SaveData.
    /// </summary>
    protected async Task OnPrintTest()
    {
        await layout.ShowHideLoading();
        try
        {
            if (await _fluentValidation.ValidateAsync())
            {
                await printDocumentsService.PrintDocumentTestReceipt(data);
            }

        }
        catch (Exception ex)
        {
            snackbar.Add(ex.Message, MudBlazor.Severity.Error);
        }
        finally
        {
            await layout.ShowHideLoading();
        }
    }
    /// <summary>
    /// Sends null through OnSubmit, and the parent reads that as closing without saving. Edits
    /// already made to data stay on the object that was passed in.
    /// </summary>
    protected async Task Cancel()
    {
        await OnSubmit.InvokeAsync(null);
    }


    /// <summary>
    /// Works like OnPrintTest. It validates, then opens the cash drawer through the current,
    /// possibly unsaved, printer settings, and errors are shown as a snackbar.
    /// </summary>
    protected async Task OnOpenDrawer()
    {
        await layout.ShowHideLoading();
        try
        {
            if (await _fluentValidation.ValidateAsync())
            {
                await cashDrawerService.OpenAsync(data);
            }

        }
        catch (Exception ex)
        {
            snackbar.Add(ex.Message, MudBlazor.Severity.Error);
        }
        finally
        {
            await layout.ShowHideLoading();
        }
    }

    private async Task AddManualNetworkPrinter()
    {
        var ip = ManualIp?.Trim();
        // IPAddress.TryParse accepts IPv4 and IPv6 literals, so host names are rejected here with
        // the "InvalidIpAddress" message and nothing changes.
        if (string.IsNullOrWhiteSpace(ip) || !System.Net.IPAddress.TryParse(ip, out _))
        {
            snackbar.Add(languageContainerService.Keys["InvalidIpAddress"], Severity.Error);
            return;
        }
        // The numeric field already has Min and Max set, but the range is enforced here as well. A
        // value of 0 or 70000 is quietly replaced with the default port rather than being
        // reported.
        if (ManualPort < 1 || ManualPort > 65535)
            ManualPort = AndroidPrinterPath.DefaultRawPort;

        var name = $"{ip}:{ManualPort} (WiFi)";
        // The path string comes from AndroidPrinterPath.FormatNetwork. Its format is what
        // EnsureNetworkPrinterListed later reads back by splitting on '|'.
        var path = AndroidPrinterPath.FormatNetwork(ip, ManualPort, name);

        InstalledPrinters ??= new();
        // Paths are compared exactly, so adding the same IP and port twice leaves a single list
        // entry.
        if (!InstalledPrinters.Any(p => p.Path == path))
            InstalledPrinters.Add(new PrinterDeviceInfo(name, path));

        data.PrinterPath = path;
        if (string.IsNullOrWhiteSpace(data.Name))
            data.Name = name;

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Makes a saved network path visible in the printer select even when the device scan did not
    /// report it. It returns without changes when data or its path is null, or when the path is not
    /// of the network kind.
    /// </summary>
    private void EnsureNetworkPrinterListed()
    {
        var current = data?.PrinterPath;
        if (current == null || AndroidPrinterPath.GetKind(current) != PrinterTransportKind.Network)
            return;

        // The entry is added only when the path is missing from the list, which keeps repeated
        // FetchData runs from adding duplicates.
        if (InstalledPrinters == null || InstalledPrinters.All(x => x.Path != current))
        {
            InstalledPrinters ??= new();
            // The display name is the third '|'-separated segment of the path, so "a|b|c" shows
            // "c". With fewer than three segments the whole path is shown.
            InstalledPrinters.Add(new PrinterDeviceInfo(
                current.Split('|').ElementAtOrDefault(2) ?? current, current));
        }
    }
    #endregion

    #region Layout

    /// <summary>
    /// Sequence numbers are hard-coded literals, so each source position keeps the same number
    /// across renders, which Blazor's diffing uses to match frames. New frames need numbers not
    /// already used nearby, and the existing numbers should not be renumbered. Loop bodies reuse
    /// one number per position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 25);
        builder.AddComponentParameter(2, "Class", "my-4");
        builder.AddComponentParameter(3, "Style", "height:98%!important;");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
        {
            // The paper is drawn empty until FetchData has set data, so none of the field bindings
            // below dereference a null record.
            if (data == null)
                return;

            paper.OpenComponent<EditForm>(5);
            // Submitting the form, whether by the header Save icon or the bottom Save button, goes
            // through SaveData. Every other button uses ButtonType.Button so it does not submit.
            paper.AddComponentParameter(6, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SaveData));
            paper.AddComponentParameter(7, "Model", data);
            paper.AddComponentParameter(8, "Style", "height:100%!important;");
            paper.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<FluentValidationValidator>(10);
                // Captures the validator instance on each render. SaveData, OnPrintTest and
                // OnOpenDrawer all validate through this reference.
                form.AddComponentReferenceCapture(11, value => _fluentValidation = (FluentValidationValidator)value);
                form.CloseComponent();

                form.OpenComponent<MudCard>(13);
                form.AddComponentParameter(14, "Outlined", false);
                form.AddComponentParameter(15, "Elevation", 0);
                form.AddComponentParameter(16, "Style", "height:100%!important;");
                form.AddAttribute(17, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(18);
                    // Header content and header actions are separate fragments, built by
                    // BuildHeaderContent and BuildHeaderActions.
                    card.AddAttribute(19, "CardHeaderContent", (RenderFragment)BuildHeaderContent);
                    card.AddAttribute(25, "CardHeaderActions", (RenderFragment)BuildHeaderActions);
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(53);
                    card.AddAttribute(54, "ChildContent", (RenderFragment)BuildCardContent);
                    card.CloseComponent();

                    card.OpenComponent<MudCardActions>(210);
                    card.AddComponentParameter(211, "Class", "pt-4 pl-4");
                    card.AddAttribute(212, "ChildContent", (RenderFragment)BuildCardActions);
                    card.CloseComponent();
                }));
                form.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildHeaderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(20);
        builder.AddComponentParameter(21, "Typo", Typo.h6);
        builder.AddComponentParameter(22, "Color", MudBlazor.Color.Primary);
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, languageContainerService.Keys["Printers"])));
        builder.CloseComponent();
    }

    /// <summary>
    /// Two icon buttons: a Close icon that calls Cancel, and a Save icon of Submit type. The Save
    /// icon has no click handler because the EditForm's submit routes it to SaveData.
    /// </summary>
    private void BuildHeaderActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTooltip>(26);
        builder.AddComponentParameter(27, "Text", (string)languageContainerService.Keys["Close"]);
        builder.AddComponentParameter(28, "Arrow", true);
        builder.AddComponentParameter(29, "Placement", Placement.Start);
        builder.AddComponentParameter(30, "Color", MudBlazor.Color.Default);
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenComponent<MudIconButton>(32);
            tooltip.AddComponentParameter(33, "ButtonType", ButtonType.Button);
            tooltip.AddComponentParameter(34, "Icon", Icons.Material.Filled.Close);
            tooltip.AddComponentParameter(35, "Variant", Variant.Outlined);
            tooltip.AddComponentParameter(36, "Color", MudBlazor.Color.Primary);
            tooltip.AddComponentParameter(37, "Size", MudBlazor.Size.Small);
            tooltip.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            tooltip.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTooltip>(40);
        builder.AddComponentParameter(41, "Text", (string)languageContainerService.Keys["Save"]);
        builder.AddComponentParameter(42, "Arrow", true);
        builder.AddComponentParameter(43, "Placement", Placement.Start);
        builder.AddComponentParameter(44, "Color", MudBlazor.Color.Default);
        builder.AddAttribute(45, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenComponent<MudIconButton>(46);
            // The Submit type is what makes this icon save. Changing it to Button would turn it
            // into a button that does nothing.
            tooltip.AddComponentParameter(47, "ButtonType", ButtonType.Submit);
            tooltip.AddComponentParameter(48, "Icon", Icons.Material.Filled.Save);
            tooltip.AddComponentParameter(49, "Variant", Variant.Outlined);
            tooltip.AddComponentParameter(50, "Color", MudBlazor.Color.Primary);
            tooltip.AddComponentParameter(51, "Size", MudBlazor.Size.Small);
            tooltip.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// A single tab holds the printer info grid. Extra tabs can be added as more MudTabPanel frames
    /// inside this ChildContent.
    /// </summary>
    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTabs>(55);
        builder.AddComponentParameter(56, "Elevation", 2);
        builder.AddComponentParameter(57, "Rounded", true);
        builder.AddComponentParameter(58, "ApplyEffectsToContainer", true);
        builder.AddComponentParameter(59, "PanelClass", "pa-6");
        builder.AddComponentParameter(60, "Style", "height:100%!important;");
        builder.AddAttribute(61, "ChildContent", (RenderFragment)(tabs =>
        {
            tabs.OpenComponent<MudTabPanel>(62);
            tabs.AddComponentParameter(63, "Text", (string)languageContainerService.Keys["PrinterInfo"]);
            tabs.AddAttribute(64, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenComponent<MudGrid>(65);
                panel.AddAttribute(66, "ChildContent", (RenderFragment)BuildPrinterInfoGrid);
                panel.CloseComponent();
            }));
            tabs.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the editable fields. The name, paper sizes and disabled flag bind two-way to data,
    /// the path select binds to data.PrinterPath, and the Type select binds to data.VirtualPrinter.
    /// The Wi-Fi panel is inserted only on Android.
    /// </summary>
    private void BuildPrinterInfoGrid(RenderTreeBuilder grid)
    {
        grid.OpenComponent<MudItem>(67);
        grid.AddComponentParameter(68, "xs", 12);
        grid.AddComponentParameter(69, "md", 6);
        grid.AddAttribute(70, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<Textboxctr<string>>(71);
            // The For expression ties the textbox to the validator's rules for data.Name, so
            // validation messages appear next to this field.
            item.AddComponentParameter(72, "For", (Expression<Func<string>>)(() => data.Name));
            item.AddComponentParameter(73, "Label", (string)languageContainerService.Keys["FriendlyName"]);
            item.AddComponentParameter(74, "Value", data.Name);
            item.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<string>(this, value => data.Name = value));
            item.CloseComponent();
        }));
        grid.CloseComponent();

        grid.OpenComponent<MudItem>(77);
        grid.AddComponentParameter(78, "xs", 12);
        grid.AddComponentParameter(79, "md", 6);
        grid.AddAttribute(80, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudSelect<string>>(81);
            item.AddComponentParameter(82, "Margin", Margin.Normal);
            item.AddComponentParameter(83, "Label", (string)languageContainerService.Keys["PrinterPath"]);
            item.AddComponentParameter(84, "Variant", Variant.Outlined);
            item.AddComponentParameter(85, "AnchorOrigin", Origin.BottomRight);
            // Shows the matching printer's name for a path, and falls back to the raw path when no
            // listed printer has it, for example after a rescan drops a network entry. A null path
            // stays null, so the select shows as empty.
            item.AddComponentParameter(86, "ToStringFunc", new Func<string, string>(path =>
                path == null ? null : InstalledPrinters?.FirstOrDefault(p => p.Path == path)?.Name ?? path));
            item.AddComponentParameter(87, "Value", data.PrinterPath);
            item.AddComponentParameter(88, "ValueChanged", EventCallback.Factory.Create<string>(this, value => data.PrinterPath = value));
            item.AddAttribute(89, "ChildContent", (RenderFragment)(select =>
            {
                // One option per installed printer, valued by its path. When the list is null or
                // empty the select has no options, and only the empty case is explained by the
                // alert below.
                if (InstalledPrinters?.Count > 0)
                {
                    foreach (var dt in InstalledPrinters)
                    {
                        select.OpenComponent<MudSelectItem<string>>(90);
                        select.AddComponentParameter(91, "Value", dt.Path);
                        select.AddAttribute(92, "ChildContent", (RenderFragment)(option => option.AddContent(93, dt.Name)));
                        select.CloseComponent();
                    }
                }
            }));
            item.CloseComponent();

            item.OpenElement(95, "div");
            item.AddAttribute(96, "class", "d-flex align-center mt-1");
            item.OpenComponent<MudButton>(97);
            item.AddComponentParameter(98, "StartIcon", Icons.Material.Filled.Refresh);
            item.AddComponentParameter(99, "Variant", Variant.Text);
            item.AddComponentParameter(100, "Size", MudBlazor.Size.Small);
            item.AddComponentParameter(101, "Color", MudBlazor.Color.Primary);
            item.AddComponentParameter(102, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Rescan));
            // Disabled while a scan runs, so Rescan cannot be started a second time before the
            // first one finishes.
            item.AddComponentParameter(103, "Disabled", Scanning);
            item.AddAttribute(104, "ChildContent", (RenderFragment)(button => button.AddContent(105, languageContainerService.Keys["ScanPrinters"])));
            item.CloseComponent();
            if (Scanning)
            {
                item.OpenComponent<MudProgressCircular>(106);
                item.AddComponentParameter(107, "Indeterminate", true);
                item.AddComponentParameter(108, "Size", MudBlazor.Size.Small);
                item.AddComponentParameter(109, "Class", "ml-2");
                item.CloseComponent();
            }
            item.CloseElement();

            // Shown only after a scan has finished with zero results. A null list, during a scan
            // or after a failed one, shows nothing.
            if (!Scanning && InstalledPrinters != null && InstalledPrinters.Count == 0)
            {
                item.OpenComponent<MudAlert>(110);
                item.AddComponentParameter(111, "Severity", Severity.Info);
                item.AddComponentParameter(112, "Dense", true);
                item.AddComponentParameter(113, "Class", "mt-2");
                item.AddAttribute(114, "ChildContent", (RenderFragment)(alert => alert.AddContent(115, languageContainerService.Keys["NoPrintersFound"])));
                item.CloseComponent();
            }
        }));
        grid.CloseComponent();

        // The Wi-Fi panel is rendered only when running on Android. On other platforms network
        // printers can be chosen only from what the service reports.
        if (IsAndroid)
        {
            grid.OpenComponent<MudItem>(116);
            grid.AddComponentParameter(117, "xs", 12);
            grid.AddAttribute(118, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudPaper>(119);
                item.AddComponentParameter(120, "Outlined", true);
                item.AddComponentParameter(121, "Class", "pa-3");
                item.AddAttribute(122, "ChildContent", (RenderFragment)(wifi =>
                {
                    wifi.OpenComponent<MudText>(123);
                    wifi.AddComponentParameter(124, "Typo", Typo.subtitle2);
                    wifi.AddComponentParameter(125, "Class", "mb-2");
                    wifi.AddAttribute(126, "ChildContent", (RenderFragment)(text => text.AddContent(127, languageContainerService.Keys["AddWifiPrinter"])));
                    wifi.CloseComponent();

                    wifi.OpenElement(129, "div");
                    wifi.AddAttribute(130, "class", "d-flex align-center");
                    wifi.AddAttribute(131, "style", "gap:8px; flex-wrap:wrap;");

                    wifi.OpenComponent<MudTextField<string>>(132);
                    wifi.AddComponentParameter(133, "Label", (string)languageContainerService.Keys["IpAddress"]);
                    wifi.AddComponentParameter(134, "Variant", Variant.Outlined);
                    wifi.AddComponentParameter(135, "Margin", Margin.Dense);
                    wifi.AddComponentParameter(136, "Style", "max-width:220px;");
                    wifi.AddComponentParameter(137, "Value", ManualIp);
                    // Typing only updates ManualIp. Nothing is validated or added until the Add
                    // button calls AddManualNetworkPrinter.
                    wifi.AddComponentParameter(138, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ManualIp = value));
                    wifi.CloseComponent();

                    wifi.OpenComponent<MudNumericField<int>>(140);
                    wifi.AddComponentParameter(141, "Label", (string)languageContainerService.Keys["Port"]);
                    wifi.AddComponentParameter(142, "Variant", Variant.Outlined);
                    wifi.AddComponentParameter(143, "Margin", Margin.Dense);
                    // The field limits input to the valid TCP port range of 1 to 65535, and
                    // AddManualNetworkPrinter enforces the same range again.
                    wifi.AddComponentParameter(144, "Min", 1);
                    wifi.AddComponentParameter(145, "Max", 65535);
                    wifi.AddComponentParameter(146, "Style", "max-width:120px;");
                    wifi.AddComponentParameter(147, "Value", ManualPort);
                    wifi.AddComponentParameter(148, "ValueChanged", EventCallback.Factory.Create<int>(this, value => ManualPort = value));
                    wifi.CloseComponent();

                    wifi.OpenComponent<MudButton>(150);
                    wifi.AddComponentParameter(151, "StartIcon", Icons.Material.Filled.Add);
                    wifi.AddComponentParameter(152, "Variant", Variant.Filled);
                    wifi.AddComponentParameter(153, "Color", MudBlazor.Color.Primary);
                    wifi.AddComponentParameter(154, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddManualNetworkPrinter));
                    wifi.AddAttribute(155, "ChildContent", (RenderFragment)(button => button.AddContent(156, languageContainerService.Keys["AddWifiPrinter"])));
                    wifi.CloseComponent();

                    wifi.CloseElement();
                }));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }

        grid.OpenComponent<MudItem>(157);
        grid.AddComponentParameter(158, "xs", 12);
        grid.AddComponentParameter(159, "md", 6);
        grid.AddAttribute(160, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<Textboxctr<decimal>>(161);
            // The helper text marks paper width and height as inch values, and they bind as
            // decimals directly to data.
            item.AddComponentParameter(162, "HelperTxt", "Inch value");
            item.AddComponentParameter(163, "For", (Expression<Func<decimal>>)(() => data.PaperWidth));
            item.AddComponentParameter(164, "Label", (string)languageContainerService.Keys["PaperWidth"]);
            item.AddComponentParameter(165, "Value", data.PaperWidth);
            item.AddComponentParameter(166, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => data.PaperWidth = value));
            item.CloseComponent();
        }));
        grid.CloseComponent();

        grid.OpenComponent<MudItem>(168);
        grid.AddComponentParameter(169, "xs", 12);
        grid.AddComponentParameter(170, "md", 6);
        grid.AddAttribute(171, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<Textboxctr<decimal>>(172);
            item.AddComponentParameter(173, "HelperTxt", "Inch value");
            item.AddComponentParameter(174, "For", (Expression<Func<decimal>>)(() => data.PaperHeight));
            item.AddComponentParameter(175, "Label", (string)languageContainerService.Keys["PaperHeight"]);
            item.AddComponentParameter(176, "Value", data.PaperHeight);
            item.AddComponentParameter(177, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => data.PaperHeight = value));
            item.CloseComponent();
        }));
        grid.CloseComponent();

        grid.OpenComponent<MudItem>(179);
        grid.AddComponentParameter(180, "xs", 12);
        grid.AddComponentParameter(181, "md", 6);
        grid.AddAttribute(182, "ChildContent", (RenderFragment)(item =>
        {
            // The selected DTO object itself is the bound value. SaveData copies its Id into
            // VirtualPrinterId just before saving.
            item.OpenComponent<MudSelect<VirtualPrinterDTO>>(183);
            item.AddComponentParameter(184, "Margin", Margin.Normal);
            // Clearing sets data.VirtualPrinter to null, which saves a null VirtualPrinterId.
            item.AddComponentParameter(185, "Clearable", true);
            item.AddComponentParameter(186, "Label", (string)languageContainerService.Keys["Type"]);
            item.AddComponentParameter(187, "Variant", Variant.Outlined);
            item.AddComponentParameter(188, "AnchorOrigin", Origin.BottomLeft);
            // The null-conditional keeps the cleared state from throwing when the select formats
            // its current value.
            item.AddComponentParameter(189, "ToStringFunc", new Func<VirtualPrinterDTO, string>(e => e?.Name));
            item.AddComponentParameter(190, "Value", data.VirtualPrinter);
            item.AddComponentParameter(191, "ValueChanged", EventCallback.Factory.Create<VirtualPrinterDTO>(this, value => data.VirtualPrinter = value));
            item.AddAttribute(192, "ChildContent", (RenderFragment)(select =>
            {
                if (VirtualPrinters?.Count > 0)
                {
                    foreach (var dt in VirtualPrinters)
                    {
                        select.OpenComponent<MudSelectItem<VirtualPrinterDTO>>(193);
                        select.AddComponentParameter(194, "Value", dt);
                        select.AddAttribute(195, "ChildContent", (RenderFragment)(option => option.AddContent(196, dt.Name)));
                        select.CloseComponent();
                    }
                }
            }));
            item.CloseComponent();
        }));
        grid.CloseComponent();

        grid.OpenComponent<MudItem>(198);
        grid.AddComponentParameter(199, "xs", 12);
        grid.AddComponentParameter(200, "md", 6);
        grid.AddAttribute(201, "ChildContent", (RenderFragment)(item =>
        {
            // Binds directly to data.Disabled. The flag is saved with the rest of the record and
            // is not acted on in this component.
            item.OpenComponent<MudCheckBox<bool>>(202);
            item.AddComponentParameter(203, "Label", (string)languageContainerService.Keys["Disabled"]);
            item.AddComponentParameter(204, "LabelPlacement", Placement.Top);
            item.AddComponentParameter(205, "Size", MudBlazor.Size.Medium);
            item.AddComponentParameter(206, "Color", MudBlazor.Color.Primary);
            item.AddComponentParameter(207, "Value", data.Disabled);
            item.AddComponentParameter(208, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => data.Disabled = value));
            item.CloseComponent();
        }));
        grid.CloseComponent();
    }

    /// <summary>
    /// Right-aligned row of four buttons: Open Drawer, Print Test and Cancel are Button type with
    /// their own handlers, and Save is Submit type and goes through the EditForm to SaveData.
    /// </summary>
    private void BuildCardActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(213, "div");
        builder.AddAttribute(214, "style", "text-align:right;");
        builder.AddAttribute(215, "class", "ml-auto");

        builder.OpenComponent<MudButton>(216);
        builder.AddComponentParameter(217, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(218, "Variant", Variant.Filled);
        builder.AddComponentParameter(219, "Color", MudBlazor.Color.Dark);
        builder.AddComponentParameter(220, "Size", MudBlazor.Size.Large);
        builder.AddComponentParameter(221, "Class", "ma-1");
        builder.AddComponentParameter(222, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOpenDrawer));
        builder.AddAttribute(223, "ChildContent", (RenderFragment)(button => button.AddContent(224, languageContainerService.Keys["OpenDrawer"])));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(226);
        builder.AddComponentParameter(227, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(228, "Variant", Variant.Filled);
        builder.AddComponentParameter(229, "Color", MudBlazor.Color.Dark);
        builder.AddComponentParameter(230, "Size", MudBlazor.Size.Large);
        builder.AddComponentParameter(231, "Class", "ma-1");
        builder.AddComponentParameter(232, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPrintTest));
        builder.AddAttribute(233, "ChildContent", (RenderFragment)(button => button.AddContent(234, languageContainerService.Keys["PrintTest"])));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(236);
        builder.AddComponentParameter(237, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(238, "Variant", Variant.Filled);
        builder.AddComponentParameter(239, "Color", MudBlazor.Color.Dark);
        builder.AddComponentParameter(240, "Size", MudBlazor.Size.Large);
        builder.AddComponentParameter(241, "Class", "ma-1");
        builder.AddComponentParameter(242, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
        builder.AddAttribute(243, "ChildContent", (RenderFragment)(button => button.AddContent(244, languageContainerService.Keys["Cancel"])));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(246);
        // Submit type routes this button through EditForm.OnSubmit. Adding an OnClick handler as
        // well would run alongside the form submit.
        builder.AddComponentParameter(247, "ButtonType", ButtonType.Submit);
        builder.AddComponentParameter(248, "Variant", Variant.Filled);
        builder.AddComponentParameter(249, "Color", MudBlazor.Color.Dark);
        builder.AddComponentParameter(250, "Size", MudBlazor.Size.Large);
        builder.AddComponentParameter(251, "Class", "ma-1");
        builder.AddAttribute(252, "ChildContent", (RenderFragment)(button => button.AddContent(253, languageContainerService.Keys["Save"])));
        builder.CloseComponent();

        builder.CloseElement();
    }
    #endregion

    #region Cleanup

    public void Dispose()
    {
    }
    #endregion

    #region Permissions

    /// <summary>
    /// Checks BLUETOOTH_CONNECT and BLUETOOTH_SCAN, and requests them if not granted. This runs
    /// only on Android API 31 or later. The request result is not inspected, and any exception is
    /// discarded, so scanning goes ahead whether or not permission was given.
    /// </summary>
    private async Task EnsureBluetoothPermissionAsync()
    {
        try
        {
            if (!OperatingSystem.IsAndroidVersionAtLeast(31))
                return;
            // BLUETOOTH_CONNECT is a dangerous permission since Android 12 (API 31).
            var status = await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<BluetoothConnectPermission>();
            // Any status other than Granted leads to a request, including Denied. The system
            // decides whether a prompt is shown again.
            if (status != Microsoft.Maui.ApplicationModel.PermissionStatus.Granted)
                await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<BluetoothConnectPermission>();
        }
        catch { }
    }

    // ---- Custom MAUI permission: BLUETOOTH_CONNECT + BLUETOOTH_SCAN ----
    public class BluetoothConnectPermission : Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission
    {
        /// <summary>
        /// Both entries are marked as runtime permissions, so MAUI checks and requests connect and
        /// scan together as one permission.
        /// </summary>
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
            new[]
            {
            (Android.Manifest.Permission.BluetoothConnect, true),
            (Android.Manifest.Permission.BluetoothScan, true)
            };
    }
    #endregion
}
