/*
 * Shows a dialog that either lists orders in a paged, filterable table or, when an order is passed
 * in, shows that single order's detail. The search text, date range and order-type filters write
 * into one shared GenericModel, and OnFilter or the pager sets its page index and calls FetchData.
 * FetchData sends the model to the order service and swaps in the returned model, which the table
 * and pager then render. Clicking a row stores selectedOrder, which highlights the row and enables
 * the detail and print buttons. The whole UI is built in code through BuildRenderTree and nested
 * builder helpers, each using a fixed block of sequence numbers.
 */
using AKSoftware.Localization.MultiLanguages;
using DBModel.Enums;
using DBModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using DBModel.Models;
using Pos.Services;
using ShareLibrary;
using ShareServices.ClientServices;
using System.Linq.Expressions;
using Color = MudBlazor.Color;
using Size = MudBlazor.Size;

namespace Pos.Components.Components;

/// <summary>
/// A dialog component whose markup is built entirely in C# rather than in a .razor template, so
/// every layout change goes through the builder methods below.
/// </summary>
public class InvoiceHistoryDialog : ComponentBase, IDisposable
{
    public InvoiceHistoryDialog()
    {
    }

    /// <summary>
    /// Supplied by the enclosing MudBlazor dialog host; OnCancel uses it to close the dialog.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; }
    [Inject] IOrderService service { get; set; }

    [Inject] IStationSettingsService stationSettingsService { get; set; }

    /// <summary>
    /// Loaded once on the first FetchData call and reused afterwards; its LocationId limits the
    /// search to this station's location.
    /// </summary>
    StationSettingsTB stationSettings { get; set; }

    [Inject] IPrintDocumentsService printDocumentsService { get; set; }

    [Inject] IDialogService dialogService { get; set; }

    [Inject] IJSRuntime jsRuntime { get; set; }

    [Inject] NavigationManager navigationManager { get; set; }

    [Inject] ILanguageContainerService languageContainerService { get; set; }

    [Inject] ISnackbar snackbar { get; set; }

    [Inject] IConfiguration config { get; set; }

    /// <summary>
    /// Shared search state and result page: filters, page index, page count and the loaded rows all
    /// live here. FetchData replaces the whole object with the service result, so keep no
    /// long-lived reference to the old instance.
    /// </summary>
    GenericModel<OrderDTOMini> model { get; set; } = new GenericModel<OrderDTOMini>() { PagAmt = 20 };

    OrderDTO editModel { get; set; }
  
    /// <summary>
    /// Set by a row click. It drives the row highlight and whether the detail and print buttons are
    /// shown.
    /// </summary>
    OrderDTOMini selectedOrder { get; set; }

    /// <summary>
    /// When this parameter is set, the dialog shows only this order's detail and no search table or
    /// pager.
    /// </summary>
    [Parameter] public OrderDTO detailOrderView { get; set; }

    /// <summary>
    /// Latest multi-select choice from the order-type select. FetchData copies it into
    /// model.OrderTypes on every search, so this field, not the model, is the source of the type
    /// filter.
    /// </summary>
    IEnumerable<OrderType> orderTypes { get; set; }

    /// <summary>
    /// Status filter from the caller; it is copied into the model on every search.
    /// </summary>
    [Parameter]
    public List< OrderStatus > orderStatus { get; set; }

    /// <summary>
    /// Loads the first page of orders when the component starts.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        FetchData();
        await base.OnInitializedAsync();
    }

    public void Dispose()
    {
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {

        await base.OnAfterRenderAsync(firstRender);
    }
    #region CRUD

    /// <summary>
    /// Runs one search with the model's current filters and page index, then re-renders. Any
    /// exception is swallowed, so a failed search leaves the previous rows on screen.
    /// </summary>
    protected async Task FetchData()
    {
        try
        { 
            // The ??= operator means the station settings are fetched only while the cached value
            // is null.
            stationSettings ??= await stationSettingsService.GetFirstAsync();

            // Clears the previous error and fills in the parts of the request that come from
            // component state rather than from the bound inputs.
            model.ErrorMsg = null;
            model.Data = new OrderDTOMini();
            model.OrderStatus = orderStatus?.ToList();
            model.ParentId = stationSettings?.LocationId;
            model.OrderTypes = orderTypes?.ToList();

            // The returned model becomes the current model, so the rows, page count and filter
            // values shown afterwards are the ones the service returns. A null result keeps the
            // old model.
            var tmp = await service.SearchMiniAsync(model);
            if (tmp != null)
                model = tmp;
        }
        catch 
        {
        }
        finally
        {
            // Runs in finally, so the UI refreshes whether the search succeeded or threw.
            await InvokeAsync(StateHasChanged);
        }
    }
    #region Template Methods
    /// <summary>
    /// Opens the on-screen keyboard dialog and puts the typed text into the search filter. It does
    /// not search; the user still has to press Search.
    /// </summary>
    async Task OnOpenKeyBoard()
    {
        try
        {
            DialogParameters<AlphanumericKeyboardDialog> parameters = new();
            DialogOptions options = new()
            {
                CloseButton = true,
                MaxWidth = MaxWidth.Small,
                FullWidth = true,
                BackdropClick = false,
            };
            var dialog = await dialogService.ShowAsync<AlphanumericKeyboardDialog>("KEYBOARD", parameters, options);
            // Waits until the keyboard dialog closes. Cancelling leaves the current filter
            // unchanged.
            var result = await dialog.Result;
            if (result.Canceled)
                return;

            // The "as" cast means a result that is not a string sets the filter to null.
            model.Filter = result.Data as string;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Moves to the zero-based page pIndex and reloads. The pager's previous and next buttons call
    /// it with the current index minus or plus one.
    /// </summary>
    protected async Task OnPagingChange(int pIndex)
    {
        // Because && binds tighter than ||, this rejects pIndex below zero or pIndex at or past
        // PagesCount. For example, with PagesCount 3, index 3 or -1 is ignored and index 2 loads.
        // When PagesCount is 0, the upper bound is not checked.
        if (model.PagesCount > 0 && model.PagesCount <= pIndex || pIndex < 0)
            return;

        model.PagIdx = pIndex;
            await FetchData();
    }

    /// <summary>
    /// Every new search restarts at page 0, so a narrower filter never asks for a page index beyond
    /// the new result count.
    /// </summary>
    protected async Task OnFilter()
    {
        model.PagIdx = 0;
        await FetchData();
    }

    async Task Reset()
    {
        model.FromDate = null;
        model.ToDate = null;
        model.OrderTypes = null;
        model.Filter = null;
        model.PagIdx = 0;
        orderTypes = null;
        await OnFilter();
    }
    #endregion

    MudTable<OrderDTOMini> tableData;
    MudDatePicker _pickerFrom;
    MudDatePicker _pickerTo;

    /// <summary>
    /// Records the clicked row. The table and action buttons pick this up on the next render.
    /// </summary>
    void RowClickEvent(TableRowClickEventArgs<OrderDTOMini> tableRowClickEventArgs)
    {
        selectedOrder = tableRowClickEventArgs?.Item;
    }

    /// <summary>
    /// Gives the clicked row the "selected" CSS class. The match is by reference, so only the very
    /// instance that was clicked is highlighted; an equal object from a later result is not.
    /// </summary>
    string SelectedRowClassFunc(OrderDTOMini element, int rowNumber)
    {
        if (selectedOrder is not null && ReferenceEquals(selectedOrder, element))
            return "selected";

        return string.Empty;
    }

    void OnSubmit()
    {
        if (selectedOrder != null)
           MudDialog.Close(DialogResult.Ok(selectedOrder));
    }

    void OnCancel() => MudDialog.Cancel();


    /// <summary>
    /// Opens the order detail dialog for the selected row and waits for it to close. It then
    /// reloads the current page, so changes made in that dialog show up in the list.
    /// </summary>
    async Task OnDetailView()
    {
        var parameters = new DialogParameters<OrderDetailDialog>();
        // Dereferences selectedOrder directly. The button that calls this method is only rendered
        // while a row is selected.
        parameters.Add(x => x.orderId, selectedOrder.Id);

        var options = new DialogOptions()
        {
            CloseButton = true,
            MaxWidth = MaxWidth.Large,
            FullWidth = true,
            BackdropClick = false,
        };

        var dialog = await dialogService.ShowAsync<OrderDetailDialog>("ORDER DETAILS", parameters, options);
        await dialog.Result;
        await FetchData();
    }

    /// <summary>
    /// Prints a receipt. A selected row takes priority over the order passed in for detail view. If
    /// neither is present nothing happens, and print errors are swallowed.
    /// </summary>
    async Task OnPrint()
    {
        try
        {
            if (selectedOrder != null)
                await printDocumentsService.PrintOrderReceipt(selectedOrder.Id);
            else if (detailOrderView != null)
                await printDocumentsService.PrintOrderReceipt(detailOrderView.Id);
        
        }
        catch
        { }
    }
    #endregion

    #region Layout
    /// <summary>
    /// The root is a MudDialog whose content and action bar are render fragments built by the two
    /// methods below.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildDialogContent);
        // The sequence number 219 sits above the 1–218 range used inside the content fragments, so
        // the two slots keep distinct, stable numbers for Blazor's diffing.
        builder.AddAttribute(219, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
    }

    /// <summary>
    /// Picks between the two dialog modes. In detail mode it renders only the OrderDetail component
    /// and returns early. Otherwise it renders the search form and table.
    /// </summary>
    void BuildDialogContent(RenderTreeBuilder builder)
    {
        if (detailOrderView != null)
        {
            builder.OpenComponent<MudContainer>(2);
            builder.AddComponentParameter(3, "Class", "ui-dialog-body");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<OrderDetail>(5);
                container.AddComponentParameter(6, "orderData", detailOrderView);
                container.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudContainer>(7);
        builder.AddComponentParameter(8, "Class", "ui-dialog-body");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(container =>
        {
            // The EditForm is bound to the shared model. Submitting it, for example by pressing
            // Enter in the search field, runs FetchData with the current page index rather than
            // resetting to page 0.
            container.OpenComponent<EditForm>(10);
            container.AddComponentParameter(11, "Model", model);
            container.AddComponentParameter(12, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, FetchData));
            // The EditContext argument is not used. Each render builds the same search form from
            // the component's own fields.
            container.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => BuildSearchForm));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps the table in card, grid and full-width item layers, with a DataAnnotationsValidator
    /// that validates the model on submit.
    /// </summary>
    void BuildSearchForm(RenderTreeBuilder form)
    {
        form.OpenComponent<DataAnnotationsValidator>(14);
        form.CloseComponent();

        form.OpenComponent<MudCard>(16);
        form.AddComponentParameter(17, "Elevation", 0);
        form.AddAttribute(18, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(19);
            card.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudGrid>(21);
                content.AddAttribute(22, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(23);
                    grid.AddComponentParameter(24, "xs", 12);
                    grid.AddAttribute(25, "ChildContent", (RenderFragment)BuildTable);
                    grid.CloseComponent();
                }));
                content.CloseComponent();
            }));
            card.CloseComponent();
        }));
        form.CloseComponent();
    }

    /// <summary>
    /// Configures the results table. Rows come from model.Ldata, and the row click and row class
    /// callbacks tie the table to selectedOrder.
    /// </summary>
    void BuildTable(RenderTreeBuilder table)
    {
        table.OpenComponent<MudTable<OrderDTOMini>>(26);
        table.AddComponentParameter(27, "Items", model.Ldata);
        table.AddComponentParameter(28, "Breakpoint", Breakpoint.Md);
        table.AddComponentParameter(29, "HorizontalScrollbar", false);
        table.AddComponentParameter(30, "FixedHeader", true);
        table.AddComponentParameter(31, "FixedFooter", true);
        table.AddComponentParameter(32, "Elevation", 0);
        table.AddComponentParameter(33, "Striped", false);
        table.AddComponentParameter(34, "LoadingProgressColor", Color.Primary);
        table.AddComponentParameter(35, "Dense", false);
        table.AddComponentParameter(36, "Hover", true);
        table.AddComponentParameter(37, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<OrderDTOMini>>(this, RowClickEvent));
        table.AddComponentParameter(38, "RowClassFunc", new Func<OrderDTOMini, int, string>(SelectedRowClassFunc));
        table.AddAttribute(39, "ToolBarContent", (RenderFragment)BuildToolBar);
        table.AddAttribute(147, "HeaderContent", (RenderFragment)BuildHeader);
        // The row template receives each OrderDTOMini and hands it to BuildRow. Fragments are used
        // in place of component parameters because MudTable expects RenderFragment slots here.
        table.AddAttribute(175, "RowTemplate", (RenderFragment<OrderDTOMini>)(order => row => BuildRow(row, order)));
        table.AddAttribute(210, "NoRecordsContent", (RenderFragment)(empty =>
        {
            empty.OpenComponent<MudText>(211);
            empty.AddAttribute(212, "ChildContent", (RenderFragment)(text => text.AddContent(213, languageContainerService.Keys["NoElementsFounds"])));
            empty.CloseComponent();
        }));
        table.AddAttribute(214, "LoadingContent", (RenderFragment)(loading =>
        {
            loading.OpenComponent<MudText>(215);
            loading.AddAttribute(216, "ChildContent", (RenderFragment)(text => text.AddContent(217, languageContainerService.Keys["Loading"])));
            loading.CloseComponent();
        }));
        // Keeps a reference to the rendered MudTable instance, reassigned on each render.
        table.AddComponentReferenceCapture(218, reference => tableData = (MudTable<OrderDTOMini>)reference);
        table.CloseComponent();
    }

    /// <summary>
    /// Lays out the filter bar as one row of papers: search text, from date, to date, order type
    /// and the Search button.
    /// </summary>
    void BuildToolBar(RenderTreeBuilder toolBar)
    {
        toolBar.OpenComponent<MudStack>(40);
        toolBar.AddComponentParameter(41, "Row", true);
        toolBar.AddComponentParameter(42, "StretchItems", StretchItems.Middle);
        toolBar.AddComponentParameter(43, "AlignItems", AlignItems.Center);
        toolBar.AddComponentParameter(44, "Spacing", 1);
        toolBar.AddComponentParameter(45, "Style", "width:100%!important");
        toolBar.AddAttribute(46, "ChildContent", (RenderFragment)(stack =>
        {
            // Each AddPaper call takes a block of sequence numbers. For example, 47 uses 47–50 for
            // the paper, and the search field inside starts at 51, so the blocks never overlap.
            AddPaper(stack, 47, BuildSearchField);
            AddPaper(stack, 63, BuildDateFromPicker);
            AddPaper(stack, 88, BuildDateToPicker);
            AddPaper(stack, 113, BuildOrderTypeSelect);
            AddPaper(stack, 134, search =>
            {
                search.OpenComponent<MudButton>(138);
                search.AddComponentParameter(139, "Variant", Variant.Filled);
                search.AddComponentParameter(140, "Size", Size.Large);
                search.AddComponentParameter(141, "Color", Color.Warning);
                search.AddComponentParameter(142, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                search.AddComponentParameter(143, "FullWidth", false);
                // The Search button goes through OnFilter, so it always resets to page 0 before
                // loading.
                search.AddComponentParameter(144, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFilter));
                search.AddAttribute(145, "ChildContent", (RenderFragment)(text => text.AddContent(146, "Search")));
                search.CloseComponent();
            });
        }));
        toolBar.CloseComponent();
    }

    /// <summary>
    /// Binds the search text two ways to model.Filter. Typing only updates the model; clearing the
    /// field runs a new search at once.
    /// </summary>
    void BuildSearchField(RenderTreeBuilder field)
    {
        field.OpenComponent<MudTextField<string>>(51);
        field.AddComponentParameter(52, "Clearable", true);
        field.AddComponentParameter(53, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFilter));
        field.AddComponentParameter(54, "Margin", Margin.Dense);
        field.AddComponentParameter(55, "Label", languageContainerService.Keys["Search"]);
        field.AddComponentParameter(56, "Variant", Variant.Outlined);
        field.AddComponentParameter(57, "Adornment", Adornment.End);
        field.AddComponentParameter(58, "AdornmentIcon", "<path d=\"M20 5H4c-1.1 0-1.99.9-1.99 2L2 17c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm-9 3h2v2h-2V8zm0 3h2v2h-2v-2zM8 8h2v2H8V8zm0 3h2v2H8v-2zm-1 2H5v-2h2v2zm0-3H5V8h2v2zm9 7H8v-2h8v2zm0-4h-2v-2h2v2zm0-3h-2V8h2v2zm3 3h-2v-2h2v2zm0-3h-2V8h2v2z\"/><path d=\"M0 0h24v24H0zm0 0h24v24H0z\" fill=\"none\"/>");
        // The adornment icon opens the on-screen keyboard instead of filtering.
        field.AddComponentParameter(59, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOpenKeyBoard));
        field.AddComponentParameter(60, "Value", model.Filter);
        field.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { model.Filter = value; }));
        field.CloseComponent();
    }

    /// <summary>
    /// Binds the start date to model.FromDate. Its MaxDate is the current end date, so the picker
    /// cannot select a start after the end.
    /// </summary>
    void BuildDateFromPicker(RenderTreeBuilder picker)
    {
        picker.OpenComponent<MudDatePicker>(67);
        picker.AddComponentParameter(68, "AutoClose", true);
        picker.AddComponentParameter(69, "MaxDate", model.ToDate);
        picker.AddComponentParameter(70, "PickerVariant", PickerVariant.Inline);
        picker.AddComponentParameter(71, "Margin", Margin.Dense);
        picker.AddComponentParameter(72, "For", (Expression<Func<DateTime?>>)(() => model.FromDate));
        picker.AddComponentParameter(73, "DateFormat", "MM/dd/yyyy");
        picker.AddComponentParameter(74, "Variant", Variant.Outlined);
        picker.AddComponentParameter(75, "Label", languageContainerService.Keys["DateFrom"]);
        // Closing the picker runs a fresh search from page 0, so a date pick takes effect without
        // pressing Search.
        picker.AddComponentParameter(76, "PickerClosed", EventCallback.Factory.Create(this, (object e) => OnFilter()));
        picker.AddComponentParameter(77, "Date", model.FromDate);
        picker.AddComponentParameter(78, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => { model.FromDate = value; }));
        picker.AddAttribute(79, "PickerActions", (RenderFragment<MudPicker<DateTime?>>)(pkFromContext => actions =>
        {
            actions.OpenComponent<MudButton>(80);
            actions.AddComponentParameter(81, "Variant", Variant.Text);
            actions.AddComponentParameter(82, "Class", "mr-auto align-self-start");
            // The Clear action works through the captured picker reference, which is only set once
            // this picker has rendered.
            actions.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _pickerFrom.ClearAsync(true)));
            actions.AddAttribute(84, "ChildContent", (RenderFragment)(text => text.AddContent(85, "Clear")));
            actions.CloseComponent();
        }));
        picker.AddComponentReferenceCapture(86, reference => _pickerFrom = (MudDatePicker)reference);
        picker.CloseComponent();
    }

    /// <summary>
    /// Mirrors the start-date picker for model.ToDate. MinDate is the current start date, so the
    /// end cannot come before it.
    /// </summary>
    void BuildDateToPicker(RenderTreeBuilder picker)
    {
        picker.OpenComponent<MudDatePicker>(92);
        picker.AddComponentParameter(93, "AutoClose", true);
        picker.AddComponentParameter(94, "MinDate", model.FromDate);
        picker.AddComponentParameter(95, "PickerVariant", PickerVariant.Inline);
        picker.AddComponentParameter(96, "Margin", Margin.Dense);
        picker.AddComponentParameter(97, "For", (Expression<Func<DateTime?>>)(() => model.ToDate));
        picker.AddComponentParameter(98, "DateFormat", "MM/dd/yyyy");
        picker.AddComponentParameter(99, "Variant", Variant.Outlined);
        picker.AddComponentParameter(100, "Label", languageContainerService.Keys["DateTo"]);
        picker.AddComponentParameter(101, "PickerClosed", EventCallback.Factory.Create(this, (object e) => OnFilter()));
        picker.AddComponentParameter(102, "Date", model.ToDate);
        picker.AddComponentParameter(103, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => { model.ToDate = value; }));
        picker.AddAttribute(104, "PickerActions", (RenderFragment<MudPicker<DateTime?>>)(pkToContext => actions =>
        {
            actions.OpenComponent<MudButton>(105);
            actions.AddComponentParameter(106, "Variant", Variant.Text);
            actions.AddComponentParameter(107, "Class", "mr-auto align-self-start");
            actions.AddComponentParameter(108, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _pickerTo.ClearAsync(true)));
            actions.AddAttribute(109, "ChildContent", (RenderFragment)(text => text.AddContent(110, "Clear")));
            actions.CloseComponent();
        }));
        picker.AddComponentReferenceCapture(111, reference => _pickerTo = (MudDatePicker)reference);
        picker.CloseComponent();
    }

    /// <summary>
    /// Multi-select over every OrderType value, shown through the enum's description text.
    /// </summary>
    void BuildOrderTypeSelect(RenderTreeBuilder select)
    {
        select.OpenComponent<MudSelect<OrderType>>(117);
        select.AddComponentParameter(118, "Clearable", true);
        select.AddComponentParameter(119, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFilter));
        select.AddComponentParameter(120, "Margin", Margin.Dense);
        select.AddComponentParameter(121, "Label", languageContainerService.Keys["OrdersType"]);
        select.AddComponentParameter(122, "Variant", Variant.Outlined);
        select.AddComponentParameter(123, "AnchorOrigin", Origin.BottomCenter);
        select.AddComponentParameter(124, "MultiSelection", true);
        // Stores the new selection in orderTypes, where FetchData reads it, and reruns the search
        // from page 0.
        select.AddComponentParameter(125, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<OrderType>>(this, (IEnumerable<OrderType> e) =>
        {
            orderTypes = e;
            OnFilter();
        }));
        select.AddComponentParameter(126, "ToStringFunc", new Func<OrderType, string>(e => ShareLibrary.Helper.GetDescription(e)));
        // Compares selected values by the enum value itself, so the same value picked again counts
        // as one selection.
        select.AddComponentParameter(127, "Comparer", new GenericEqualityComparer<OrderType, OrderType>(x => x));
        select.AddAttribute(128, "ChildContent", (RenderFragment)(items =>
        {
            // Distinct removes repeated values, so enum names that share a numeric value produce
            // one item.
            foreach (OrderType dt in Enum.GetValues(typeof(OrderType)).Cast<OrderType>().Distinct())
            {
                items.OpenComponent<MudSelectItem<OrderType>>(129);
                items.AddComponentParameter(130, "Value", dt);
                items.AddAttribute(131, "ChildContent", (RenderFragment)(text => text.AddContent(132, ShareLibrary.Helper.GetDescription(dt))));
                items.CloseComponent();
            }
        }));
        select.CloseComponent();
    }

    /// <summary>
    /// Header cells are spaced four sequence numbers apart because AddHeaderCell uses sequence
    /// through sequence plus 2. For example, 148 uses 148–150 and the next cell starts at 152.
    /// </summary>
    void BuildHeader(RenderTreeBuilder header)
    {
        AddHeaderCell(header, 148, "Number");
        AddHeaderCell(header, 152, "Date");
        AddHeaderCell(header, 156, "Status");
        AddHeaderCell(header, 160, "Customer");
        AddHeaderCell(header, 164, "Type");
        AddHeaderCell(header, 168, "PaymentType");
        AddHeaderCell(header, 172, "Total");
    }

    /// <summary>
    /// Builds one table row. Each AddCell uses sequence through sequence plus 3, so the cells start
    /// five apart, for example 176 and then 181.
    /// </summary>
    void BuildRow(RenderTreeBuilder row, OrderDTOMini contextData)
    {
        AddCell(row, 176, "Number", contextData.OrderNumber);
        // Formats the creation date as month/day/two-digit year with a 12-hour clock and AM/PM
        // marker.
        AddCell(row, 181, "Date", contextData.CreatedDate.ToString("MM/dd/yy hh:mm tt"));
        AddCell(row, 186, "Status", ShareLibrary.Helper.GetDescription(contextData.Status));
        // The customer column shows the delivery person's name and stays empty when there is none.
        AddCell(row, 191, "Customer", contextData.DeliveryPerson?.FullName);
        AddCell(row, 196, "Type", ShareLibrary.Helper.GetDescription(contextData.OrderType));
        AddCell(row, 201, "PaymentType", contextData.PaymentsType);
        // "C2" formats the total as currency with two decimals in the current culture.
        AddCell(row, 206, "Total", contextData.TotalAmt.ToString("C2"));
    }

    /// <summary>
    /// Builds the bottom bar of three items: an empty paper, the pager and the buttons. With
    /// StretchItems.Middle, the pager in the middle slot is the one stretched.
    /// </summary>
    void BuildDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(220);
        builder.AddComponentParameter(221, "Row", true);
        builder.AddComponentParameter(222, "StretchItems", StretchItems.Middle);
        builder.AddComponentParameter(223, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(224, "Spacing", 2);
        builder.AddAttribute(225, "ChildContent", (RenderFragment)(stack =>
        {
            AddPaper(stack, 226, null);
            AddPaper(stack, 230, BuildPager);
            AddPaper(stack, 261, buttons =>
            {
                buttons.OpenElement(265, "div");
                buttons.AddAttribute(266, "style", "text-align:right;");
                buttons.AddAttribute(267, "class", "ml-auto");
                AddActionButton(buttons, 268, Color.Error, EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel), languageContainerService.Keys["Close"]);
                // The detail button needs a selected row because OnDetailView reads
                // selectedOrder.Id.
                if (selectedOrder != null)
                {
                    AddActionButton(buttons, 277, Color.Dark, EventCallback.Factory.Create<MouseEventArgs>(this, OnDetailView), detailOrderView != null ? "View List" : "View Detail");
                }
                // Print is offered whenever OnPrint has an order to use, either the selected row
                // or the detail order.
                if (selectedOrder != null || detailOrderView != null)
                    AddActionButton(buttons, 286, Color.Dark, EventCallback.Factory.Create<MouseEventArgs>(this, OnPrint), languageContainerService.Keys["Print"]);
                buttons.CloseElement();
            });
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows previous, page position and next controls. They appear only in list mode and only when
    /// the model reports at least one page.
    /// </summary>
    void BuildPager(RenderTreeBuilder pager)
    {
        pager.OpenComponent<MudStack>(234);
        pager.AddComponentParameter(235, "Row", true);
        pager.AddComponentParameter(236, "StretchItems", StretchItems.None);
        pager.AddComponentParameter(237, "AlignItems", AlignItems.Center);
        pager.AddComponentParameter(238, "Spacing", 2);
        pager.AddComponentParameter(239, "Justify", Justify.Center);
        pager.AddAttribute(240, "ChildContent", (RenderFragment)(stack =>
        {
            if (model?.PagesCount > 0 && detailOrderView == null)
            {
                stack.OpenComponent<MudIconButton>(241);
                stack.AddComponentParameter(242, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M2,12c0,5.52,4.48,10,10,10s10-4.48,10-10c0-5.52-4.48-10-10-10C6.48,2,2,6.48,2,12z M12,11l4,0v2l-4,0l0,3l-4-4l4-4L12,11 z\"/></g>");
                stack.AddComponentParameter(243, "Variant", Variant.Text);
                stack.AddComponentParameter(244, "Color", Color.Primary);
                stack.AddComponentParameter(245, "Size", Size.Large);
                stack.AddComponentParameter(246, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) =>
                {
                    // At page 0 this asks for page -1, which OnPagingChange ignores.
                    if (model != null)
                        OnPagingChange(model.PagIdx - 1);
                }));
                stack.CloseComponent();

                stack.OpenComponent<MudText>(248);
                stack.AddComponentParameter(249, "Align", Align.Center);
                stack.AddComponentParameter(250, "Typo", Typo.body1);
                // PagIdx is zero-based, so the first of 3 pages reads "1 / 3".
                stack.AddAttribute(251, "ChildContent", (RenderFragment)(text => text.AddContent(252, $"{model.PagIdx + 1} / {model?.PagesCount}")));
                stack.CloseComponent();

                stack.OpenComponent<MudIconButton>(254);
                stack.AddComponentParameter(255, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M22,12c0-5.52-4.48-10-10-10S2,6.48,2,12c0,5.52,4.48,10,10,10S22,17.52,22,12z M12,13l-4,0v-2l4,0V8l4,4l-4,4V13z\"/></g>");
                stack.AddComponentParameter(256, "Variant", Variant.Text);
                stack.AddComponentParameter(257, "Color", Color.Primary);
                stack.AddComponentParameter(258, "Size", Size.Large);
                stack.AddComponentParameter(259, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) =>
                {
                    // On the last page this asks for an index equal to PagesCount, which
                    // OnPagingChange ignores.
                    if (model != null)
                        OnPagingChange(model.PagIdx + 1);
                }));
                stack.CloseComponent();
            }
        }));
        pager.CloseComponent();
    }

    /// <summary>
    /// Adds a flat, square MudPaper using sequence through sequence plus 3. A null content gives an
    /// empty paper.
    /// </summary>
    static void AddPaper(RenderTreeBuilder builder, int sequence, RenderFragment content)
    {
        builder.OpenComponent<MudPaper>(sequence);
        builder.AddComponentParameter(sequence + 1, "Elevation", 0);
        builder.AddComponentParameter(sequence + 2, "Square", true);
        if (content != null)
            builder.AddAttribute(sequence + 3, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds a MudTh whose text is the localized value for key. It uses sequence through sequence
    /// plus 2.
    /// </summary>
    void AddHeaderCell(RenderTreeBuilder builder, int sequence, string key)
    {
        builder.OpenComponent<MudTh>(sequence);
        builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(cell => cell.AddContent(sequence + 2, languageContainerService.Keys[key])));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds a MudTd whose DataLabel is the localized column name, which MudTable uses as the cell
    /// label in its narrow layout. It uses sequence through sequence plus 3.
    /// </summary>
    void AddCell(RenderTreeBuilder builder, int sequence, string key, object content)
    {
        builder.OpenComponent<MudTd>(sequence);
        builder.AddComponentParameter(sequence + 1, "DataLabel", languageContainerService.Keys[key]);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(cell => cell.AddContent(sequence + 3, content)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds a large filled button using sequence through sequence plus 8. For example, 268 uses
    /// 268–276, and the next button starts at 277.
    /// </summary>
    static void AddActionButton(RenderTreeBuilder builder, int sequence, Color color, EventCallback<MouseEventArgs> onClick, string text)
    {
        builder.OpenComponent<MudButton>(sequence);
        builder.AddComponentParameter(sequence + 1, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(sequence + 2, "Variant", Variant.Filled);
        builder.AddComponentParameter(sequence + 3, "Color", color);
        builder.AddComponentParameter(sequence + 4, "Size", Size.Large);
        builder.AddComponentParameter(sequence + 5, "Class", "ma-1");
        builder.AddComponentParameter(sequence + 6, "OnClick", onClick);
        builder.AddAttribute(sequence + 7, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 8, text)));
        builder.CloseComponent();
    }
    #endregion
}
