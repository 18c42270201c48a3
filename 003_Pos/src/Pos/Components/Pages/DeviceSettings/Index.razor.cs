/*
 * This is a Blazor page at /stationsettings that loads this terminal's station settings record,
 * lets the user edit it in a two-tab MudBlazor form built by hand in BuildRenderTree, and saves
 * it. OnInitializedAsync calls FetchData, which fills data, locations, selectedLocation and
 * orderTypes. The render tree binds each control to those fields through ValueChanged callbacks.
 * Location and order-type choices live in their own fields and are copied into data only in
 * OnSubmit. OnSubmit validates through the validator captured during render, saves, applies the
 * screen orientation, and then sends the device id, name and module type to the server.
 */
using System.Linq.Expressions;
using AKSoftware.Localization.MultiLanguages;
using Blazored.FluentValidation;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using Microsoft.AspNetCore.Authorization;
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

namespace Pos.Components.Pages.DeviceSettings;

/// <summary>
/// The page renders inside PosScreenLayout; the cascading layout parameter below is used for the
/// loading indicator and the drawer.
/// </summary>
[Layout(typeof(PosScreenLayout))]

[Route("/stationsettings")]
public class Index : ComponentBase, IDisposable
{
    /// <summary>
    /// Shared by the paper, form, card and tabs so that each level stretches to its parent's full
    /// height; !important lets it win over the components' own height rules.
    /// </summary>
    private const string FullHeightStyle = "height:100%!important;";

    /// <summary>
    /// Used by OnInitializedAsync, FetchData and OpenDrawer; FetchData calls it without a null
    /// check.
    /// </summary>
    [CascadingParameter]
    public PosScreenLayout layout { get; set; }

    #region Variable

    /// <summary>
    /// Set by the component reference capture in BuildRenderTree, so it stays null until the form
    /// has rendered once, and the form renders only after data is non-null. OnSubmit depends on it
    /// being set.
    /// </summary>
    FluentValidationValidator _fluentValidation;
    /// <summary>
    /// The record being edited in place by every control's callback. It is null until FetchData
    /// assigns it, and while it is null BuildRenderTree draws only the empty paper.
    /// </summary>
    private StationSettingsTB data { get; set; }
    #endregion
    #region Inject

    [Inject]
    IStationSettingsService service { get; set; }

    [Inject]
    IOrientationService orientationService { get; set; }

    [Inject] 
    public ShareServices.ClientServices.IAuthenticationService authenticationService { get; set; }

    [Inject]
    public IServiceProvider _serviceProvider { get; set; } = default!;

    [Inject]
    public ShareServices.ClientServices.ILocationService locationService { get; set; }
    [Inject] public ShareServices.ClientServices.ISignalRNotificationsService signalRNotificationsService { get; set; }
    [Inject] public ShareServices.ClientServices.IDeviceRegistrationService deviceRegistrationService { get; set; }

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
    #endregion

    #region Properties
    /// <summary>
    /// Cached location list; FetchData calls the service again only while this is null or empty.
    /// </summary>
    List<LocationDTO> locations { get; set; }
    /// <summary>
    /// The chosen location, where null means the "All" option; written to data.LocationId only on
    /// submit.
    /// </summary>
    LocationDTO selectedLocation { get; set; }
    /// <summary>
    /// The multi-select's current selection, kept apart from data.OrderTypes and copied back as a
    /// list on submit.
    /// </summary>
    IEnumerable<OrderType> orderTypes { get; set; }
    #endregion
    /// <summary>
    /// Data is loaded before the drawer call, so the form has its record as soon as initialization
    /// ends.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await FetchData();
        await layout?.OpenDrawer(false);

        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }
    /// <summary>
    /// Reads the stored record or starts a new one, fills defaults, and resolves the related
    /// location and order types into the page fields. Any exception is swallowed, so the page keeps
    /// whatever state was set before the failure.
    /// </summary>
    private async Task FetchData()
    {
        try
        {
            await layout.ShowHideLoading();

            data  =await service.GetFirstAsync();
            // A null result becomes a default record so the form can still render and be saved as
            // new.
            data = data ?? new StationSettingsTB();
            // An empty DeviceId is filled from the service, so the read-only field shows a value
            // and PushStationInfoToServerAsync later has something to parse.
            if (string.IsNullOrEmpty(data.DeviceId))
            {
                data.DeviceId =await service.GetDeviceIdNumber();
            }
            // Defaults to Control so the station type select has a value and the kiosk field stays
            // hidden.
            data.ModuleType = data.ModuleType ?? LicenseModuleType.Control;
            // The test is true for a null or an empty list, so an empty result makes the next call
            // query the service again.
            if (!(locations?.Count > 0))
                locations = await locationService.GetAllFrontAsync();
            // When LocationId is set but matches no loaded location, FirstOrDefault gives null and
            // the select shows "All". When LocationId is null, selectedLocation keeps its earlier
            // value.
            if (data?.LocationId is not null)

                selectedLocation = locations?.FirstOrDefault(x => x.Id == data.LocationId);

            // The select binds to orderTypes, not to data, so later picks change only this field
            // until submit.
            orderTypes = data.OrderTypes;


        }
        catch (Exception ex)
        {


        }
        finally
        {
            // Placed in finally so the loading call runs again even when a load step throws.
            await layout.ShowHideLoading();

        }
    }
    /// <summary>
    /// Runs the FluentValidation check by hand because the form uses OnSubmit, not OnValidSubmit. A
    /// failed check returns with no snackbar.
    /// </summary>
    public async Task OnSubmit()
    {
        try
        {
            var validateResult = await _fluentValidation.ValidateAsync();


            if (validateResult)
            {



                // Choosing "All" leaves selectedLocation null, which stores a null LocationId.
                data.LocationId = selectedLocation?.Id;
                // ToList turns the selection into a list for the record; a null selection stays
                // null.
                data.OrderTypes = orderTypes?.ToList();
                   var saved=  await service.SaveAsync(data);
                // A null save result counts as failure: an error is shown, and the orientation is
                // not applied and the server is not notified.
                if (saved == null)
                {
                    snackbar.Add(languageContainerService.Keys["DataSaveError"], Severity.Error);

                    return;
                }
                // The orientation is applied only after the save succeeds, so the screen matches
                // what was stored.
                orientationService.Apply(data.ScreenOrientation);
                snackbar.Add(languageContainerService.Keys["DataSaveSuccessfully"], Severity.Success);

                // Passes the returned record, not data, so the server receives what the service
                // reported as saved.
                await PushStationInfoToServerAsync(saved);


            }





        }

        catch (Exception ex)
        {

            // Catches exceptions from validation, save or orientation. Failures in the server push
            // are caught inside PushStationInfoToServerAsync and do not reach here.
            snackbar.Add(ex.Message, Severity.Error);
        }
    }

    /// <summary>
    /// Notifica al servidor los datos de esta terminal (nombre y tipo de modulo)
    /// en cuanto se guardan.
    /// </summary>
    private async Task PushStationInfoToServerAsync(StationSettingsTB saved)
    {
        try
        {
            // The DeviceId must parse as a Guid and must not be Guid.Empty. A null saved record or
            // text such as "abc" fails TryParse, logs a warning, shows a warning and skips the
            // call.
            if (!Guid.TryParse(saved?.DeviceId, out var deviceId) || deviceId == Guid.Empty)
            {
                Helper.PosLog.Warn($"StationSettings: DeviceId no utilizable ('{saved?.DeviceId}'), no se notifica al servidor.");
                snackbar.Add(languageContainerService.Keys["StationInfoNotSentToServer"], Severity.Warning);
                return;
            }

            // Only the id, name and module type are sent; the other settings stay local.
            var info = new StationInfoDTO
            {
                DeviceId = deviceId,
                DeviceName = saved.Name,
                ModuleType = saved.ModuleType
            };

            // A false result and a thrown exception both log and show the same warning. The local
            // save has already been reported as successful and stays in place.
            var ok = await deviceRegistrationService.UpdateStationInfoAsync(info);
            if (ok)
                Helper.PosLog.Info($"StationSettings: terminal {deviceId} notificada al servidor ({info.ModuleType}).");
            else
            {
                Helper.PosLog.Warn($"StationSettings: el servidor no acepto la actualizacion de la terminal {deviceId}.");
                snackbar.Add(languageContainerService.Keys["StationInfoNotSentToServer"], Severity.Warning);
            }
        }
        catch (Exception ex)
        {
            Helper.PosLog.Warn("StationSettings: fallo la notificacion al servidor", ex);
            snackbar.Add(languageContainerService.Keys["StationInfoNotSentToServer"], Severity.Warning);
        }
    }

    public async Task OnCancel()
    {

    }

    public void Dispose()

    {


    }



    public async Task OpenDrawer()
    {
        layout?.OpenDrawer();

    }

    #region Render

    /// <summary>
    /// Builds the paper, then the EditForm, then a card holding a header, two tab panels and the
    /// action buttons. Sequence numbers are fixed per call site and rise within each builder, which
    /// lets the diff match frames across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 25);
        builder.AddComponentParameter(2, "Style", FullHeightStyle);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paper =>
        {
            // data stays null only if FetchData threw before assigning it, for example when
            // GetFirstAsync fails. In that case the paper renders empty.
            if (data is null)
                return;

            paper.OpenComponent<EditForm>(4);
            // OnSubmit takes no parameters, so the factory overload that ignores the EditContext
            // argument is used. Passing this as receiver makes the page re-render after the
            // handler.
            paper.AddComponentParameter(5, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, OnSubmit));
            paper.AddComponentParameter(6, "Model", data);
            paper.AddComponentParameter(7, "Style", FullHeightStyle);
            paper.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<FluentValidationValidator>(9);
                // The capture runs on every render and reassigns the validator reference each
                // time.
                form.AddComponentReferenceCapture(10, value => _fluentValidation = (FluentValidationValidator)value);
                form.CloseComponent();

                form.OpenComponent<MudCard>(11);
                form.AddComponentParameter(12, "Outlined", false);
                form.AddComponentParameter(13, "Elevation", 0);
                form.AddComponentParameter(14, "Style", FullHeightStyle);
                form.AddComponentParameter(15, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(16);
                    card.AddComponentParameter(17, "CardHeaderContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudText>(18);
                        header.AddComponentParameter(19, "Typo", Typo.h6);
                        header.AddComponentParameter(20, "Color", MudBlazor.Color.Primary);
                        header.AddComponentParameter(21, "ChildContent", (RenderFragment)(title => title.AddContent(22, languageContainerService.Keys["StationSettings"])));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(23);
                    card.AddComponentParameter(24, "ChildContent", (RenderFragment)(cardContent =>
                    {
                        cardContent.OpenComponent<MudTabs>(25);
                        cardContent.AddComponentParameter(26, "Elevation", 2);
                        cardContent.AddComponentParameter(27, "Rounded", true);
                        cardContent.AddComponentParameter(28, "ApplyEffectsToContainer", true);
                        cardContent.AddComponentParameter(29, "PanelClass", "pa-6");
                        cardContent.AddComponentParameter(30, "Style", FullHeightStyle);
                        cardContent.AddComponentParameter(31, "ChildContent", (RenderFragment)(tabs =>
                        {
                            tabs.OpenComponent<MudTabPanel>(32);
                            tabs.AddComponentParameter(33, "Text", languageContainerService.Keys["StationInfo"]);
                            // The method group is converted to a RenderFragment, and each tab body
                            // gets its own builder with numbering restarting at 0.
                            tabs.AddComponentParameter(34, "ChildContent", (RenderFragment)BuildStationInfoGrid);
                            tabs.CloseComponent();

                            tabs.OpenComponent<MudTabPanel>(35);
                            tabs.AddComponentParameter(36, "Text", languageContainerService.Keys["PaymentSettings"]);
                            tabs.AddComponentParameter(37, "ChildContent", (RenderFragment)BuildPaymentSettingsGrid);
                            tabs.CloseComponent();
                        }));
                        cardContent.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardActions>(38);
                    card.AddComponentParameter(39, "Class", "pt-4 pl-4");
                    card.AddComponentParameter(40, "ChildContent", (RenderFragment)(actions =>
                    {
                        actions.OpenElement(41, "div");
                        actions.AddAttribute(42, "style", "text-align:right;");
                        actions.AddAttribute(43, "class", "ml-auto");

                        actions.OpenComponent<MudButton>(44);
                        // A plain button type keeps Cancel from submitting the form.
                        actions.AddComponentParameter(45, "ButtonType", ButtonType.Button);
                        actions.AddComponentParameter(46, "Variant", Variant.Filled);
                        actions.AddComponentParameter(47, "Color", MudBlazor.Color.Dark);
                        actions.AddComponentParameter(48, "Size", MudBlazor.Size.Large);
                        actions.AddComponentParameter(49, "Class", "ma-1");
                        actions.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                        actions.AddComponentParameter(51, "ChildContent", (RenderFragment)(text => text.AddContent(52, languageContainerService.Keys["Cancel"])));
                        actions.CloseComponent();

                        actions.OpenComponent<MudButton>(53);
                        // The submit type routes the click through the EditForm's OnSubmit
                        // callback.
                        actions.AddComponentParameter(54, "ButtonType", ButtonType.Submit);
                        actions.AddComponentParameter(55, "Variant", Variant.Filled);
                        actions.AddComponentParameter(56, "Color", MudBlazor.Color.Dark);
                        actions.AddComponentParameter(57, "Size", MudBlazor.Size.Large);
                        actions.AddComponentParameter(58, "Class", "ma-1");
                        actions.AddComponentParameter(59, "ChildContent", (RenderFragment)(text => text.AddContent(60, languageContainerService.Keys["Save"])));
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

    /// <summary>
    /// Grid items use base sequences 10 to 80 in steps of 10, because AddGridItem consumes base
    /// through base+3. Each item's content fragment has its own builder and starts from 0.
    /// </summary>
    private void BuildStationInfoGrid(RenderTreeBuilder tab)
    {
        tab.OpenComponent<MudGrid>(0);
        tab.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
        {
            AddGridItem(grid, 10, item =>
            {
                item.OpenComponent<MudTextField<string>>(0);
                item.AddComponentParameter(1, "ReadOnly", true);
                item.AddComponentParameter(2, "Margin", Margin.Normal);
                item.AddComponentParameter(3, "Label", languageContainerService.Keys["DeviceId"]);
                item.AddComponentParameter(4, "Variant", Variant.Outlined);
                // The For expression ties the field to validation messages for DeviceId on the
                // edit context.
                item.AddComponentParameter(5, "For", (Expression<Func<string>>)(() => data.DeviceId));
                item.AddComponentParameter(6, "Value", data.DeviceId);
                item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => data.DeviceId = value));
                item.CloseComponent();
            });

            AddGridItem(grid, 20, item =>
            {
                item.OpenComponent<Textboxctr<string>>(0);
                item.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => data.Name));
                item.AddComponentParameter(2, "Label", languageContainerService.Keys["Name"]);
                item.AddComponentParameter(3, "Value", data.Name);
                item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => data.Name = value));
                item.CloseComponent();
            });

            AddGridItem(grid, 30, item =>
            {
                item.OpenComponent<MudSelect<LicenseModuleType?>>(0);
                item.AddComponentParameter(1, "Clearable", false);
                item.AddComponentParameter(2, "Margin", Margin.Normal);
                item.AddComponentParameter(3, "Label", languageContainerService.Keys["StationType"]);
                item.AddComponentParameter(4, "Variant", Variant.Outlined);
                item.AddComponentParameter(5, "AnchorOrigin", Origin.BottomLeft);
                item.AddComponentParameter(6, "For", (Expression<Func<LicenseModuleType?>>)(() => data.ModuleType));
                item.AddComponentParameter(7, "Value", data.ModuleType);
                item.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<LicenseModuleType?>(this, value => data.ModuleType = value));
                item.AddComponentParameter(9, "ChildContent", (RenderFragment)(options =>
                {
                    // Enum.GetValues returns one entry per named member, so aliases that share a
                    // value would repeat; Distinct drops them. Server is left out of the choices.
                    foreach (LicenseModuleType moduleType in Enum.GetValues(typeof(LicenseModuleType)).Cast<LicenseModuleType>().Distinct())
                    {
                        if (moduleType == LicenseModuleType.Server)
                            continue;

                        options.OpenComponent<MudSelectItem<LicenseModuleType?>>(10);
                        options.AddComponentParameter(11, "Value", (LicenseModuleType?)moduleType);
                        options.AddComponentParameter(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, ShareLibrary.Helper.GetDescription(moduleType))));
                        options.CloseComponent();
                    }
                }));
                item.CloseComponent();
            });

            // Shown only while the module type is Kiosk. Changing the type re-renders the page, so
            // the field appears or disappears, and a hidden value stays in data.
            if (data.ModuleType == LicenseModuleType.Kiosk)
            {
                AddGridItem(grid, 40, item => AddEnumSelect(item, languageContainerService.Keys["KioskIdentificationMethod"], false,
                    () => data.KioskIdentificationType, data.KioskIdentificationType, value => data.KioskIdentificationType = value));
            }

            AddGridItem(grid, 50, item => AddEnumSelect(item, "Access Type", true,
                () => data.AccessType, data.AccessType, value => data.AccessType = value));

            AddGridItem(grid, 60, item =>
            {
                item.OpenComponent<MudSelect<OrderType>>(0);
                item.AddComponentParameter(1, "Clearable", true);
                item.AddComponentParameter(2, "Margin", Margin.Normal);
                item.AddComponentParameter(3, "Label", languageContainerService.Keys["OrdersType"]);
                item.AddComponentParameter(4, "Variant", Variant.Outlined);
                item.AddComponentParameter(5, "AnchorOrigin", Origin.BottomRight);
                item.AddComponentParameter(6, "MultiSelection", true);
                item.AddComponentParameter(7, "ToStringFunc", new Func<OrderType, string>(e => ShareLibrary.Helper.GetDescription(e)));
                // Equality uses the enum value itself as its key, so selected values match the
                // listed items by value.
                item.AddComponentParameter(8, "Comparer", new GenericEqualityComparer<OrderType, OrderType>(x => x));
                item.AddComponentParameter(9, "SelectedValues", orderTypes);
                // The selection goes into orderTypes and reaches data only on submit.
                item.AddComponentParameter(10, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<OrderType>>(this, values => orderTypes = values));
                item.AddComponentParameter(11, "ChildContent", (RenderFragment)(options =>
                {
                    foreach (OrderType orderType in Enum.GetValues(typeof(OrderType)).Cast<OrderType>().Distinct())
                    {
                        options.OpenComponent<MudSelectItem<OrderType>>(12);
                        options.AddComponentParameter(13, "Value", orderType);
                        options.AddComponentParameter(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, ShareLibrary.Helper.GetDescription(orderType))));
                        options.CloseComponent();
                    }
                }));
                item.CloseComponent();
            });

            AddGridItem(grid, 70, item =>
            {
                item.OpenComponent<MudSelect<LocationDTO>>(0);
                item.AddComponentParameter(1, "Margin", Margin.Normal);
                item.AddComponentParameter(2, "Label", languageContainerService.Keys["Location"]);
                item.AddComponentParameter(3, "Variant", Variant.Outlined);
                item.AddComponentParameter(4, "AnchorOrigin", Origin.BottomLeft);
                item.AddComponentParameter(5, "ToStringFunc", new Func<LocationDTO, string>(e => e?.Name));
                item.AddComponentParameter(6, "Value", selectedLocation);
                item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<LocationDTO>(this, value => selectedLocation = value));
                item.AddComponentParameter(8, "ChildContent", (RenderFragment)(options =>
                {
                    options.OpenComponent<MudSelectItem<LocationDTO>>(9);
                    // The null item stands for "All" and saves a null LocationId.
                    options.AddComponentParameter(10, "Value", (LocationDTO)null);
                    options.AddComponentParameter(11, "ChildContent", (RenderFragment)(text => text.AddContent(12, "All")));
                    options.CloseComponent();

                    // With a null or empty list, only "All" is offered.
                    if (locations?.Count > 0)
                    {
                        foreach (var location in locations)
                        {
                            options.OpenComponent<MudSelectItem<LocationDTO>>(13);
                            options.AddComponentParameter(14, "Value", location);
                            options.AddComponentParameter(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, location.Name)));
                            options.CloseComponent();
                        }
                    }
                }));
                item.CloseComponent();
            });

            // The chosen orientation is applied to the device only after a successful save in
            // OnSubmit.
            AddGridItem(grid, 80, item => AddEnumSelect(item, languageContainerService.Keys["ScreenOrientation"], false,
                () => data.ScreenOrientation, data.ScreenOrientation, value => data.ScreenOrientation = value));
        }));
        tab.CloseComponent();
    }

    /// <summary>
    /// Seven boolean flags, each bound straight to data. Each label argument is a localization key
    /// that AddCheckBox looks up.
    /// </summary>
    private void BuildPaymentSettingsGrid(RenderTreeBuilder tab)
    {
        tab.OpenComponent<MudGrid>(0);
        tab.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
        {
            AddGridItem(grid, 10, item => AddCheckBox(item, "DisableCash", data.DisableCash, value => data.DisableCash = value));
            AddGridItem(grid, 20, item => AddCheckBox(item, "DisableCheck", data.DisableCheck, value => data.DisableCheck = value));
            AddGridItem(grid, 30, item => AddCheckBox(item, "DisableCreditCard", data.DisableCreditCard, value => data.DisableCreditCard = value));
            AddGridItem(grid, 40, item => AddCheckBox(item, "DisableDebitCard", data.DisableDebitCard, value => data.DisableDebitCard = value));
            AddGridItem(grid, 50, item => AddCheckBox(item, "DisableEbt", data.DisableEbt, value => data.DisableEbt = value));
            AddGridItem(grid, 60, item => AddCheckBox(item, "DisableOnAccount", data.DisableOnAccount, value => data.DisableOnAccount = value));
            AddGridItem(grid, 70, item => AddCheckBox(item, "DisableWic", data.DisableWic, value => data.DisableWic = value));
        }));
        tab.CloseComponent();
    }

    /// <summary>
    /// Takes four sequence numbers starting at sequence, so callers must space bases by at least
    /// four. The item fills the row on xs and half the row on md, giving two fields per row.
    /// </summary>
    private static void AddGridItem(RenderTreeBuilder builder, int sequence, RenderFragment content)
    {
        builder.OpenComponent<MudItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "xs", 12);
        builder.AddComponentParameter(sequence + 2, "md", 6);
        builder.AddComponentParameter(sequence + 3, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// Generic enum dropdown with the same layout as the station type select, but it lists every
    /// named member with no exclusions. The label arrives as display text, not as a localization
    /// key.
    /// </summary>
    private void AddEnumSelect<TEnum>(RenderTreeBuilder builder, string label, bool clearable, Expression<Func<TEnum>> field, TEnum value, Action<TEnum> setValue)
        where TEnum : struct, Enum
    {
        builder.OpenComponent<MudSelect<TEnum>>(0);
        builder.AddComponentParameter(1, "Clearable", clearable);
        builder.AddComponentParameter(2, "Margin", Margin.Normal);
        builder.AddComponentParameter(3, "Label", label);
        builder.AddComponentParameter(4, "Variant", Variant.Outlined);
        builder.AddComponentParameter(5, "AnchorOrigin", Origin.BottomLeft);
        builder.AddComponentParameter(6, "For", field);
        builder.AddComponentParameter(7, "Value", value);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<TEnum>(this, setValue));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(options =>
        {
            // As in the station type list, Distinct removes repeated entries from aliased enum
            // members.
            foreach (TEnum option in Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Distinct())
            {
                options.OpenComponent<MudSelectItem<TEnum>>(10);
                options.AddComponentParameter(11, "Value", option);
                options.AddComponentParameter(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, ShareLibrary.Helper.GetDescription(option))));
                options.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Resolves labelKey through the language container, so an unknown key behaves as that
    /// container does. The label sits to the left of the box.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, string labelKey, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<MudCheckBox<bool>>(0);
        builder.AddComponentParameter(1, "Label", languageContainerService.Keys[labelKey]);
        builder.AddComponentParameter(2, "LabelPlacement", Placement.Left);
        builder.AddComponentParameter(3, "Size", MudBlazor.Size.Medium);
        builder.AddComponentParameter(4, "Color", MudBlazor.Color.Primary);
        builder.AddComponentParameter(5, "Value", value);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
    }

    #endregion

}
