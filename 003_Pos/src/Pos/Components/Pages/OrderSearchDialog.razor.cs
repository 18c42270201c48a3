/*
 * Shows a dialog that searches orders by free text, loads the matches page by page, and shows each
 * one as a clickable card that opens that order's detail page. Startup, the search button,
 * submitting the form and clearing the text box all lead to FetchData. FetchData loads the
 * logged-in user and station settings once, asks the order service for the next page, and appends
 * the rows to model.Ldata. After the first render, a script handler gets a .NET reference so that
 * scrolling to the end calls OnScrollEnd for more pages. Choosing an order asks for confirmation
 * when another user is preparing it, then navigates.
 */
using AKSoftware.Localization.MultiLanguages;

using Blazored.FluentValidation;

using DBModel;
using DBModel.Enums;
using DBModel.Models;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;

using MudBlazor;

using Pos.Services;

using ShareLibrary;
using ShareServices.ClientServices;

using System.Linq.Expressions;

namespace Pos.Components.Components
{
    /// <summary>
    /// Implements IDisposable only to release the JS interop reference made on first render. The
    /// render tree is built by hand in BuildRenderTree and its helper methods.
    /// </summary>
    public class SearchOrdersDialog:ComponentBase, IDisposable
    {
        /// <summary>
        /// These icon strings are markup passed straight to MudButton.StartIcon and MudIcon.Icon.
        /// The card picks DeliveryIcon or TakeoutIcon from each order's type.
        /// </summary>
        private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string DeliveryIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M19,7c0-1.1-0.9-2-2-2h-3v2h3v2.65L13.52,14H10V9H6c-2.21,0-4,1.79-4,4v3h2c0,1.66,1.34,3,3,3s3-1.34,3-3h4.48L19,10.35V7 z M7,17c-0.55,0-1-0.45-1-1h2C8,16.55,7.55,17,7,17z\"/><rect height=\"2\" width=\"5\" x=\"5\" y=\"6\"/><path d=\"M19,13c-1.66,0-3,1.34-3,3s1.34,3,3,3s3-1.34,3-3S20.66,13,19,13z M19,17c-0.55,0-1-0.45-1-1s0.45-1,1-1s1,0.45,1,1 S19.55,17,19,17z\"/></g></g>";
        private const string TakeoutIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M18 6h-2c0-2.21-1.79-4-4-4S8 3.79 8 6H6c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2zm-8 4c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2zm2-6c1.1 0 2 .9 2 2h-4c0-1.1.9-2 2-2zm4 6c0 .55-.45 1-1 1s-1-.45-1-1V8h2v2z\"/></g>";
        /// <summary>
        /// Formats the pickup time on each card as month/day with a 12-hour clock and an AM/PM
        /// designator. It has no year.
        /// </summary>
        private const string DateFormat = "MM/dd hh:mm tt";

        private FluentValidationValidator _fluentValidation;
        /// <summary>
        /// Created on first render and handed to the script, which needs it to call OnScrollEnd.
        /// The reference keeps this instance reachable from JS until Dispose releases it.
        /// </summary>
        private DotNetObjectReference<SearchOrdersDialog> dotNetRef;

        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; }

        [Inject]
        IDialogService dialogService { get; set; }

        [Inject]
        IJSRuntime jsRuntime { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        IOrderService service { get; set; }

        [Inject]
        ILanguageContainerService languageContainerService { get; set; }

        [Inject]
        ISnackbar snackbar { get; set; }

        [Inject]
        IStationSettingsService stationSettingsService { get; set; }

        [Inject]
        IUserAuthenticationService userAuthenticationService { get; set; }

        /// <summary>
        /// Cached by the first FetchData call and compared with an order's preparer in
        /// OnOrderSelect. If it stays null, every order being prepared by someone counts as another
        /// user's.
        /// </summary>
        private UserAuthenticationTB? userlogged { get; set; }

        [Inject]
        IConfiguration config { get; set; }

        public bool showOverlay { get; set; } = false;

        /// <summary>
        /// Holds the filter text, the paging state (PagIdx, Total) and the rows loaded so far
        /// (Ldata). The same instance is sent to the service as the search request.
        /// </summary>
        GenericModel<OrderDTOMini> model { get; set; } = new GenericModel<OrderDTOMini>();

        private StationSettingsTB stationSettings { get; set; }

        /// <summary>
        /// Guards OnScrollEnd so that scroll events arriving during a fetch do not start a second,
        /// overlapping request.
        /// </summary>
        public bool isLoading { get; set; } = false;

        protected override async Task OnInitializedAsync()
        {

            // If Filter starts empty, this call only loads the user and the station settings, and
            // no orders are shown until a search is made.
            await FetchData();

            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Registering only on the first render stops the handler from being added again on
            // every re-render. The value 200 is passed on as the script expects.
            if (firstRender)
            {
                dotNetRef = DotNetObjectReference.Create(this);
                await jsRuntime.InvokeVoidAsync("registerScrollEndHandler", dotNetRef, 200);
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        [JSInvokable]
        public async Task OnScrollEnd()
        {
            // Skipping while a fetch is running avoids asking for the same page twice and
            // appending its rows twice.
            if (!isLoading)
            {
                // Stops once every match is loaded. For example, with Total 20 and 20 rows loaded
                // it returns, but with 16 rows loaded it fetches the next page.
                if (model?.Ldata?.Count > 0 && model.Ldata.Count >= model.Total)
                {

                    return;
                }

                await FetchData();

            }


        }
        /// <summary>
        /// Loads the next page for the current filter and appends it to model.Ldata. When the list
        /// holds exactly one order, it opens that order. The overlay is shown for the whole call
        /// and the view is re-rendered at the end.
        /// </summary>
        private async Task FetchData()
        {
            isLoading = true;
            showOverlay = true;


            try
            {
                // ??= makes each lookup run only on the first fetch. Later pages reuse the cached
                // user and station settings.
                userlogged ??= await userAuthenticationService.GetFirstAsync();
                
                stationSettings ??= await stationSettingsService.GetFirstAsync();
                // With no filter text, no search is made and the list stays as it is. After
                // OnFilter cleared it, that leaves it empty.
                if(!string.IsNullOrEmpty(model.Filter))
                {

                    model = model ?? new GenericModel<OrderDTOMini>() { PagAmt = 16 };
                    // This check repeats because OnFilter also calls FetchData. After OnFilter
                    // clears the list, Count is 0, so the condition lets the fetch go ahead even
                    // though the old Total was never reset.
                    if(!(model.Ldata?.Count>0 && model.Ldata.Count >= model.Total))
                    {
                        // Clears the per-request fields and limits the search to the station's
                        // order types and location before the model is sent as the request.
                        model.Reload = false;
                        model.ErrorMsg = null;
                        model.Data = new();
                        model.OrderTypes = stationSettings.OrderTypes;
                        model.ParentId = stationSettings.LocationId;

                        var dta = await service.SearchForDashBoardAsync(model);
                        if (dta != null)
                        {
                            if (dta.Ldata?.Count > 0)
                            {
                                model.Ldata = model.Ldata ?? new();
                                // PagIdx only moves forward when a page returned rows, so an empty
                                // reply leaves it unchanged. Starting from a reset index of 0, the
                                // first page returned raises it to 1.
                                model.PagIdx++;

                                model.Total = dta.Total;
                                model.Ldata.AddRange(dta.Ldata);
                                // Auto-opens the order when the list holds exactly one row after
                                // appending, which can only happen after a single-row first page.
                                // The discard lets FetchData go on to hide the overlay without
                                // waiting for a confirmation dialog or navigation.
                                if (model.Ldata?.Count == 1)
                                {
                                    _ = OnOrderSelect(model.Ldata[0]);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            // These steps run after the catch as well, so a failed service call still hides the
            // overlay and frees isLoading.
            showOverlay = false;
            // InvokeAsync moves the re-render onto the renderer's context, which matters when
            // FetchData was started from a JS callback.
            await InvokeAsync(StateHasChanged);

            // isLoading is cleared only after the re-render has been awaited, so scroll events
            // raised during that render are still ignored.
            isLoading = false;
        }
        public void Dispose()
        {
            dotNetRef?.Dispose();
        }

        /// <summary>
        /// Navigates to the order's detail page. It first asks for confirmation when the order is
        /// Preparing and has a preparer other than the logged-in user.
        /// </summary>
        protected async Task OnOrderSelect(OrderDTOMini data)
        {
          if(data.Status == OrderStatus.Preparing && data.PreparerPerson!=null)
            {
                // A null userlogged makes this comparison true, so the confirmation appears.
                if(userlogged?.UserId != data.PreparerUserId)
                {
                    

                    var parameters = new DialogParameters<ConfirmationDialog>
                                        {
                                            { x => x.ContentText, $"This Order is being prepared by {data.PreparerPerson.FullName}. Are you sure you want to open it?" },
                                            { x => x.ButtonText, languageContainerService.Keys["Accept"] },
                                            { x => x.Color, Color.Error }
                                        };
                    var options = new DialogOptions
                    {
                        CloseButton = true,
                        MaxWidth = MaxWidth.Large,
                        FullWidth = true,
                        BackdropClick = false

                    };
                    var dialog = await dialogService.ShowAsync<ConfirmationDialog>(languageContainerService.Keys["Confirmation"], parameters, options);
                    var result = await dialog.Result;
                    // Only an explicit cancel stops navigation. A null result counts as not
                    // canceled, so the code navigates.
                    if (result?.Canceled ?? false)
                    {
                        return;

                    }
                }

            }
            // replace:false adds a history entry, so Back returns to the previous page. The path
            // is relative to the base URI.
            navigationManager.NavigateTo($"./orderdetail/{data.Id}",replace:false);
        }

        /// <summary>
        /// Empties the loaded rows and sets the page index back to 0, so that FetchData starts
        /// again from the first page for the current filter text.
        /// </summary>
        protected async Task OnFilter()
        {
            if (model != null)
            {
                model.Ldata?.Clear();
                model.PagIdx = 0;
            }
            await FetchData();

        }

        /// <summary>
        /// The sequence numbers are fixed per source position, as the diffing in Blazor requires.
        /// They must stay unique within each builder; the overlay's numbers from 235 continue after
        /// the card content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(dialogContent =>
            {
                dialogContent.OpenComponent<MudContainer>(2);
                dialogContent.AddComponentParameter(3, "Class", "ui-dialog-body");
                dialogContent.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
                {
                    // If model were null, the dialog would render only the overlay.
                    if (model != null)
                    {
                        container.OpenComponent<EditForm>(5);
                        // OnSubmit runs OnFilter on every submit without EditForm's own validity
                        // gate.
                        container.AddComponentParameter(6, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, OnFilter));
                        container.AddComponentParameter(7, "Model", model);
                        container.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                        {
                            form.OpenComponent<FluentValidationValidator>(9);
                            // Keeps a reference to the validator instance, which is captured anew
                            // whenever the form renders.
                            form.AddComponentReferenceCapture(10, value => _fluentValidation = (FluentValidationValidator)value);
                            form.CloseComponent();

                            form.OpenComponent<MudCard>(12);
                            form.AddComponentParameter(13, "Outlined", false);
                            form.AddComponentParameter(14, "Elevation", 0);
                            form.AddAttribute(15, "ChildContent", (RenderFragment)(card =>
                            {
                                card.OpenComponent<MudCardContent>(16);
                                card.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
                                {
                                    RenderSearchGrid(content);
                                    RenderOrderGrid(content);
                                }));
                                card.CloseComponent();
                            }));
                            form.CloseComponent();
                        }));
                        container.CloseComponent();
                    }
                }));
                dialogContent.CloseComponent();

                // The overlay is a sibling of the container, so it covers the whole dialog body
                // whenever showOverlay is true.
                dialogContent.OpenComponent<MudOverlay>(235);
                dialogContent.AddComponentParameter(236, "Visible", showOverlay);
                dialogContent.AddComponentParameter(237, "DarkBackground", true);
                dialogContent.AddComponentParameter(238, "ZIndex", 9999);
                // AutoClose false keeps clicks from hiding the overlay. Only FetchData turns it
                // off.
                dialogContent.AddComponentParameter(239, "AutoClose", false);
                dialogContent.AddAttribute(240, "ChildContent", (RenderFragment)(overlay =>
                {
                    overlay.OpenComponent<MudProgressCircular>(241);
                    overlay.AddComponentParameter(242, "Color", Color.Primary);
                    overlay.AddComponentParameter(243, "Size", Size.Large);
                    overlay.AddComponentParameter(244, "Indeterminate", true);
                    overlay.CloseComponent();
                }));
                dialogContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderSearchGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(18);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(grid =>
            {
                // Empty md=3 items on each side center the 6-wide search row: 3 + 6 + 3 = 12
                // columns.
                grid.OpenComponent<MudItem>(20);
                grid.AddComponentParameter(21, "xs", 12);
                grid.AddComponentParameter(22, "md", 3);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(24);
                grid.AddComponentParameter(25, "xs", 12);
                grid.AddComponentParameter(26, "md", 6);
                grid.AddAttribute(27, "ChildContent", (RenderFragment)(gridItem =>
                {
                    gridItem.OpenComponent<MudStack>(28);
                    gridItem.AddComponentParameter(29, "Row", true);
                    gridItem.AddComponentParameter(30, "StretchItems", StretchItems.Middle);
                    gridItem.AddComponentParameter(31, "AlignItems", AlignItems.Center);
                    gridItem.AddComponentParameter(32, "Spacing", 1);
                    gridItem.AddComponentParameter(33, "Style", "width:100%!important");
                    gridItem.AddAttribute(34, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudFocusTrap>(35);
                        stack.AddAttribute(36, "ChildContent", (RenderFragment)(trap =>
                        {
                            trap.OpenComponent<Textboxctr<string>>(37);
                            // The For expression ties the text box to model.Filter for the
                            // validator.
                            trap.AddComponentParameter(38, "For", (Expression<Func<string>>)(() => model.Filter));
                            trap.AddComponentParameter(39, "Label", languageContainerService.Keys["Search"]);
                            trap.AddComponentParameter(40, "MarginType", Margin.Dense);
                            // Clearing the box calls OnFilter. That empties the list, and because
                            // the filter is now empty no new search is made.
                            trap.AddComponentParameter(41, "OnClearEvent", EventCallback.Factory.Create(this, OnFilter));
                            trap.AddComponentParameter(42, "Value", model.Filter);
                            // Typing only stores the text. A search runs only on submit, the
                            // button click or clearing the box.
                            trap.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { model.Filter = value; }));
                            trap.CloseComponent();
                        }));
                        stack.CloseComponent();

                        stack.OpenComponent<MudPaper>(45);
                        stack.AddComponentParameter(46, "Elevation", 0);
                        stack.AddComponentParameter(47, "Square", true);
                        stack.AddAttribute(48, "ChildContent", (RenderFragment)(paper =>
                        {
                            paper.OpenComponent<MudButton>(49);
                            paper.AddComponentParameter(50, "Variant", Variant.Filled);
                            paper.AddComponentParameter(51, "Size", Size.Large);
                            paper.AddComponentParameter(52, "Color", Color.Warning);
                            paper.AddComponentParameter(53, "StartIcon", SearchIcon);
                            paper.AddComponentParameter(54, "FullWidth", false);
                            paper.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFilter));
                            paper.AddAttribute(56, "ChildContent", (RenderFragment)(button => button.AddContent(57, "Search")));
                            paper.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }));
                    gridItem.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(59);
                grid.AddComponentParameter(60, "xs", 12);
                grid.AddComponentParameter(61, "md", 3);
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderOrderGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(63);
            builder.AddComponentParameter(64, "Class", "mt-1");
            builder.AddAttribute(65, "ChildContent", (RenderFragment)(grid =>
            {
                // With no rows, the grid renders empty.
                if (model?.Ldata?.Count > 0)
                {
                    foreach (var order in model.Ldata)
                    {
                        // Each order takes a full row on xs, half a row on sm and md, and a
                        // quarter on lg.
                        grid.OpenComponent<MudItem>(66);
                        grid.AddComponentParameter(67, "xs", 12);
                        grid.AddComponentParameter(68, "sm", 6);
                        grid.AddComponentParameter(69, "md", 6);
                        grid.AddComponentParameter(70, "lg", 3);
                        grid.AddComponentParameter(71, "Style", "display: flex;");
                        // The foreach variable is fresh on each iteration, so every lambda renders
                        // its own order.
                        grid.AddAttribute(72, "ChildContent", (RenderFragment)(cell => RenderOrderCard(cell, order)));
                        grid.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }

        private void RenderOrderCard(RenderTreeBuilder builder, OrderDTOMini item)
        {
            builder.OpenComponent<MudLink>(73);
            // The whole card is a link, and its button also calls OnOrderSelect, so either one
            // opens the order.
            builder.AddComponentParameter(74, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnOrderSelect(item)));
            builder.AddComponentParameter(75, "Underline", Underline.None);
            builder.AddComponentParameter(76, "Color", Color.Inherit);
            builder.AddComponentParameter(77, "Style", "width:100%;");
            builder.AddAttribute(78, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<MudCard>(79);
                link.AddComponentParameter(80, "Elevation", 25);
                link.AddComponentParameter(81, "Square", true);
                link.AddComponentParameter(82, "Outlined", true);
                // Delivery orders get a light yellow background and every other order type gets
                // light blue.
                link.AddComponentParameter(83, "Style", "height: 100%; width: 100%; display: flex; flex-direction: column;background:" + (item.OrderType == OrderType.Delivery ? "lightyellow" : "lightblue"));
                link.AddAttribute(84, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(85);
                    card.AddAttribute(86, "CardHeaderContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudText>(87);
                        header.AddComponentParameter(88, "Typo", Typo.h6);
                        header.AddComponentParameter(89, "Color", Color.Dark);
                        header.AddComponentParameter(90, "Align", Align.Center);
                        header.AddAttribute(91, "ChildContent", (RenderFragment)(text => text.AddContent(92, item.OrderNumber)));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(94);
                    card.AddAttribute(95, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<MudStack>(96);
                        content.AddComponentParameter(97, "Spacing", 2);
                        content.AddAttribute(98, "ChildContent", (RenderFragment)(stack =>
                        {
                            // The customer name comes from DeliveryPerson. When that is null, the
                            // value text renders empty.
                            RenderInfoRow(stack, 99, "Customer:", item.DeliveryPerson?.FullName);

                            if (item.OrderType == OrderType.Delivery)
                            {
                                // Delivery orders always show the helper's pickup time, even if
                                // they have a desired time.
                                RenderOrderTypeRow(stack, 117, DeliveryIcon, item.OrderType, ShareLibrary.Helper.GetOrderTimeToPickup(item).ToString(DateFormat));
                            }
                            else
                            {
                                // For other order types, a stored UTC desired time wins and is
                                // converted to local time. Without one, the helper's pickup time
                                // is used.
                                var time = item.DesiredDateTimeUtC.HasValue
                                    ? item.DesiredDateTimeUtC.Value.ToLocalTime()
                                    : ShareLibrary.Helper.GetOrderTimeToPickup(item);
                                RenderOrderTypeRow(stack, 143, TakeoutIcon, item.OrderType, time.ToString(DateFormat));
                            }

                            // C2 formats the amount as currency with two decimals in the current
                            // culture.
                            RenderInfoRow(stack, 169, $"{item.TotalItems} items", item.TotalAmt.ToString("C2"));

                            if (item.PreparerPerson != null)
                            {
                                RenderInfoRow(stack, 187, "Prepared by:", item.PreparerPerson?.FullName ?? "");
                            }

                            RenderInfoRow(stack, 205, "Status:", ShareLibrary.Helper.GetDescription(item.Status));
                        }));
                        content.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardActions>(224);
                    card.AddAttribute(225, "ChildContent", (RenderFragment)(actions =>
                    {
                        actions.OpenComponent<MudButton>(226);
                        actions.AddComponentParameter(227, "Color", Color.Primary);
                        actions.AddComponentParameter(228, "Variant", Variant.Filled);
                        actions.AddComponentParameter(229, "FullWidth", true);
                        actions.AddComponentParameter(230, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnOrderSelect(item)));
                        actions.AddComponentParameter(231, "Size", Size.Medium);
                        actions.AddAttribute(232, "ChildContent", (RenderFragment)(button => button.AddContent(233, "Open Order")));
                        actions.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                link.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws a label on the left and a value on the right. OpenRegion gives this call its own
        /// sequence space, so the internal numbers 0 to 11 do not clash across the several calls
        /// made from one card.
        /// </summary>
        private static void RenderInfoRow(RenderTreeBuilder builder, int sequence, string label, string? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "AlignItems", AlignItems.Stretch);
            builder.AddComponentParameter(3, "Spacing", 1);
            builder.AddComponentParameter(4, "Justify", Justify.SpaceBetween);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudText>(6);
                row.AddComponentParameter(7, "Align", Align.Start);
                row.AddComponentParameter(8, "Typo", Typo.body1);
                row.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, label)));
                row.CloseComponent();

                RenderValueText(row, 11, value);
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws the order type's icon and description on the left and the time on the right. It
        /// opens a region at the caller's sequence, just as RenderInfoRow does.
        /// </summary>
        private static void RenderOrderTypeRow(RenderTreeBuilder builder, int sequence, string icon, OrderType orderType, string time)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "AlignItems", AlignItems.Stretch);
            builder.AddComponentParameter(3, "Spacing", 1);
            builder.AddComponentParameter(4, "Justify", Justify.SpaceBetween);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudStack>(6);
                row.AddComponentParameter(7, "Row", true);
                row.AddComponentParameter(8, "AlignItems", AlignItems.Stretch);
                row.AddComponentParameter(9, "Spacing", 1);
                row.AddAttribute(10, "ChildContent", (RenderFragment)(typeStack =>
                {
                    typeStack.OpenComponent<MudIcon>(11);
                    typeStack.AddComponentParameter(12, "Icon", icon);
                    typeStack.AddComponentParameter(13, "Color", Color.Primary);
                    typeStack.CloseComponent();

                    typeStack.OpenComponent<MudText>(14);
                    typeStack.AddComponentParameter(15, "Typo", Typo.body1);
                    typeStack.AddAttribute(16, "ChildContent", (RenderFragment)(text => text.AddContent(17, ShareLibrary.Helper.GetDescription(orderType))));
                    typeStack.CloseComponent();
                }));
                row.CloseComponent();

                RenderValueText(row, 18, time);
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws the right-aligned value text in a nested region, so that both row helpers can call
        /// it with their own local sequence numbers.
        /// </summary>
        private static void RenderValueText(RenderTreeBuilder builder, int sequence, string? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Align", Align.End);
            builder.AddComponentParameter(2, "Typo", Typo.body1);
            builder.AddComponentParameter(3, "Color", Color.Secondary);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(5, value)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
