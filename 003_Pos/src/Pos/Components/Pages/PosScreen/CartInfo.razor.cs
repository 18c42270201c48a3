/*
 * Shows a cart's money totals as a MudBlazor card, with the render tree built in code rather than
 * markup. On initialization it loads the station settings, the authenticated user, that user's
 * record and the station's location, caching each in a field, and then asks for a re-render.
 * Rendering nests a card, card content, an outlined paper and a vertical stack, then writes one
 * label/value row per amount of the cart's order. Rows for optional amounts appear only when their
 * condition holds. Each row and divider sits in its own numbered region so that sequence numbers
 * stay stable as those rows come and go.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Pos.Services;
using Radzen;
using ShareServices.ClientServices;
using System.Net.Http.Json;

namespace Pos.Components.Pages.PosScreen;

public class CartInfo : ComponentBase , IDisposable
{
    #region Parameters

    /// <summary>
    /// May be null, or have a null Order; in either case every value cell renders empty and every
    /// conditional row is left out.
    /// </summary>
    [Parameter]
    public ShoppingCartTB? shoppingCart { get; set; }

    #endregion Parameters

    #region Injects

    [Inject]
    IStationSettingsService stationSettingsService { get; set; } = null!;

    /// <summary>
    /// Filled once by FetchData; the null-coalescing assignments there skip the fetch when a value
    /// is already present.
    /// </summary>
    StationSettingsTB? stationSettings { get; set; } = null;

    [Inject]
    IUserAuthenticationService userAuthenticationService { get; set; } = null!;

    UserAuthenticationTB? userAuthentication { get; set; } = null;

    [Inject]
    IUserService userService { get; set; } = null!;

    UserDTO? user { get; set; } = null;

    [Inject]
    ILocationService locationService { get; set; } = null!;

    LocationDTO? location { get; set; } = null;

    [Inject]
    MudBlazor.IDialogService dialogService { get; set; } = null!;

    [Inject]
    IJSRuntime jsRuntime { get; set; } = null!;

    [Inject]
    NavigationManager navigationManager { get; set; } = null!;

    [Inject]
    ILanguageContainerService languageContainerService { get; set; } = null!;

    [Inject]
    MudBlazor.ISnackbar snackbar { get; set; } = null!;

    [Inject]
    IConfiguration config { get; set; } = null!;

    #endregion Injects

    #region Base Methods

    protected override async Task OnInitializedAsync()
    {
        await FetchData();

        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    #endregion Base Methods

    #region Fetch Data

    /// <summary>
    /// Order matters: the user lookup needs userAuthentication and the location lookup needs
    /// stationSettings. If any step throws, including a null UserId source or a null LocationId,
    /// the later steps are skipped and the exception is swallowed. The fields fetched before the
    /// failure keep their values.
    /// </summary>
    private async Task FetchData()
    {
        try
        {
            stationSettings = stationSettings ?? await stationSettingsService.GetFirstAsync();
            userAuthentication = userAuthentication ?? await userAuthenticationService.GetFirstAsync();
            user = user ?? await userService.Get(userAuthentication.UserId);
            location = location ?? await locationService.GetAsync(stationSettings.LocationId!.Value);
        }
        catch
        {
            
        }
        finally
        {
            // Runs even after a failure, so the component still re-renders with whatever was
            // loaded; InvokeAsync routes the call through the renderer's dispatcher.
            await InvokeAsync(StateHasChanged);
        }
    }

    #endregion Fetch Data

    #region Render

    /// <summary>
    /// Each RenderFragment below numbers its sequences from zero, because every nested fragment
    /// builds its own frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudCard>(0);
        builder.AddComponentParameter(1, "Outlined", false);
        builder.AddComponentParameter(2, "Elevation", 0);
        builder.AddComponentParameter(3, "Square", true);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderCardContent);
        builder.CloseComponent();
    }

    private void RenderCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudCardContent>(0);
        builder.AddComponentParameter(1, "Class", "pa-0 ma-0");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPaper);
        builder.CloseComponent();
    }

    private void RenderPaper(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Square", true);
        builder.AddComponentParameter(3, "Outlined", true);
        builder.AddComponentParameter(4, "Class", "pa-2");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderSummaryStack);
        builder.CloseComponent();
    }

    private void RenderSummaryStack(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudStack>(0);
        builder.AddComponentParameter(1, "Row", false);
        builder.AddComponentParameter(2, "StretchItems", MudBlazor.StretchItems.None);
        builder.AddComponentParameter(3, "Justify", MudBlazor.Justify.FlexStart);
        builder.AddComponentParameter(4, "AlignItems", MudBlazor.AlignItems.Stretch);
        builder.AddComponentParameter(5, "Spacing", 1);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderSummaryRows);
        builder.CloseComponent();
    }

    private void RenderSummaryRows(RenderTreeBuilder builder)
    {
        // With a null order, every null-conditional value below is null. Each lifted comparison
        // (==, >) is then false, so only Subtotal, Discount, Tax and Amt. Due render, with blank
        // values.
        var order = shoppingCart?.Order;

        // "C2" formats with the current culture's currency and two decimals, so 12.5 renders as
        // "$12.50" under en-US.
        AddSummaryRow(builder, 0, "Subtotal", order?.SubtotalAmt.ToString("C2"), MudBlazor.Typo.h5);
        AddSummaryRow(builder, 1, "Discount", order?.DiscountAmt.ToString("C2"), MudBlazor.Typo.h5);
        AddSummaryRow(builder, 2, "Tax", order?.TaxesAmt.ToString("C2"), MudBlazor.Typo.h5);

        if (order?.OrderType == OrderType.Delivery)
        {
            AddSummaryRow(builder, 3, "Delivery", order.DeliveryAmt.ToString("C2"), MudBlazor.Typo.h5);
        }

        // Zero or negative fees hide the row; only a positive amount shows it.
        if (order?.NetworkFeeAmount > 0)
        {
            AddSummaryRow(builder, 4, "Network Fee", order.NetworkFeeAmount.ToString("C2"), MudBlazor.Typo.h5);
        }

        if (order?.SurchargeAmt > 0)
        {
            AddSummaryRow(builder, 5, "Surcharge", order.SurchargeAmt.ToString("C2"), MudBlazor.Typo.h5);
        }

        AddDivider(builder, 6);
        AddSummaryRow(builder, 7, "Amt. Due", order?.TotalAmt.ToString("C2"), MudBlazor.Typo.h4);

        // A missing Person still shows the row, with an empty name.
        if (order?.Customer != null)
        {
            AddDivider(builder, 8);
            AddSummaryRow(builder, 9, "Customer", order.Customer.Person?.FullName ?? "", MudBlazor.Typo.body1);
        }

        // A guest count of 1 hides the row and 2 shows it.
        if (order?.GuestAmt > 1)
        {
            AddDivider(builder, 10);
            AddSummaryRow(builder, 11, "Guest Amount", $"{order.GuestAmt}", MudBlazor.Typo.body1);
        }
    }

    private static void AddDivider(RenderTreeBuilder builder, int region)
    {
        builder.OpenRegion(region);
        builder.OpenComponent<MudBlazor.MudDivider>(0);
        builder.AddComponentParameter(1, "DividerType", MudBlazor.DividerType.FullWidth);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The region number is what tells rows apart across renders, so it must be unique among
    /// siblings even when some rows are skipped.
    /// </summary>
    private static void AddSummaryRow(RenderTreeBuilder builder, int region, string label, string? value, MudBlazor.Typo typo)
    {
        builder.OpenRegion(region);
        builder.OpenComponent<MudBlazor.MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "StretchItems", MudBlazor.StretchItems.Start);
        builder.AddComponentParameter(3, "Justify", MudBlazor.Justify.Center);
        builder.AddComponentParameter(4, "AlignItems", MudBlazor.AlignItems.Center);
        builder.AddComponentParameter(5, "Spacing", 1);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(rowBuilder =>
        {
            AddSummaryText(rowBuilder, 0, label, typo, MudBlazor.Align.Left);
            // Starts at 10 because AddSummaryText uses sequence through sequence+4; the label
            // takes 0–4, and a start of 1–4 would collide with it.
            AddSummaryText(rowBuilder, 10, value, typo, MudBlazor.Align.Right);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Uses five consecutive sequence numbers starting at sequence, so callers must leave that gap
    /// between siblings.
    /// </summary>
    private static void AddSummaryText(RenderTreeBuilder builder, int sequence, string? text, MudBlazor.Typo typo, MudBlazor.Align align)
    {
        builder.OpenComponent<MudBlazor.MudText>(sequence);
        builder.AddComponentParameter(sequence + 1, "Typo", typo);
        builder.AddComponentParameter(sequence + 2, "Color", MudBlazor.Color.Inherit);
        builder.AddComponentParameter(sequence + 3, "Align", align);
        // AddContent with a null string writes nothing, which is how missing values end up as
        // empty cells.
        builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, text)));
        builder.CloseComponent();
    }

    #endregion Render

    #region Dispose

    /// <summary>
    /// Releases nothing; the class holds no subscriptions or handles to free.
    /// </summary>
    public void Dispose()
    {
        
    }

    #endregion Dispose
}
