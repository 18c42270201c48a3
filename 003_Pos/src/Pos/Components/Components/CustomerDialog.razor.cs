/*
 * Shows a paged, searchable customer table inside a MudBlazor dialog and closes the dialog with
 * the customer the user picked. Every search goes through FetchData, which sends the shared
 * GenericModel to ICustomerService.SearchAsync and swaps in the returned model, so filter, page
 * index, page count and rows all live in that one object. Row clicks set selectedCustomer, which
 * highlights the row and shows the Edit and Select buttons. When editCustomer is set, the dialog
 * shows AddEditCustomer in place of the table and hides the footer; OnSubmitCustomer clears it and
 * reloads. The markup is built by hand in BuildRenderTree and its helper builders.
 */
using AKSoftware.Localization.MultiLanguages;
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
using ShareServices.ClientServices;
namespace Pos.Components.Components
{
    /// <summary>
    /// Dialog component that returns a CustomerDTO through DialogResult.Ok on Select, or cancels on
    /// Close.
    /// </summary>
    public class CustomerDialog : ComponentBase, IDisposable
    {
        #region cascading and services
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; }
        [Inject]
        private IDialogService dialogService { get; set; }
        [Inject]
        private ICustomerService service { get; set; }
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
        [Inject]
        private ICheckPermissionsService checkPermissionsService { get; set; }
        #endregion        
        /// <summary>
        /// Search state and results in one object. PagAmt starts at 20 and is sent with the first
        /// search; after that every field comes from whatever model SearchAsync returns.
        /// </summary>
        private GenericModel<CustomerDTO> model { get; set; } = new GenericModel<CustomerDTO>()
        {
            PagAmt = 20
        };
        /// <summary>
        /// Filled by the component reference capture in BuildCustomerTable on each render.
        /// </summary>
        MudTable<CustomerDTO> tableData;
        /// <summary>
        /// Starts the first search. FetchData ends with its own StateHasChanged, so the rows appear
        /// once the service answers.
        /// </summary>
        protected override  async Task OnInitializedAsync()
        {
            FetchData();
            await base.OnInitializedAsync();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Central load path used by initial load, paging, filter, form submit and after add or
        /// edit. It posts the whole model (Filter, PagIdx, PagAmt, dates) and replaces it with the
        /// response, then always re-renders in finally, even after an exception.
        /// </summary>
        protected async Task FetchData()
        {
            try
            {
                // Clears the message and the Data criteria object before each request so neither
                // leaks from a previous search into this one.
                model.ErrorMsg = null;
                model.Data = new CustomerDTO();
                 
                // A null result keeps the current model, with only ErrorMsg and Data reset above;
                // an exception is caught below and the table keeps its old rows.
                var res = await service.SearchAsync(model);
                if (res is not null)
                {
                    // Wholesale replacement: Ldata, PagesCount and PagIdx all come from the
                    // response, so later paging reads the server's values.
                    model = res;
                }
            }
            catch
            {
                
            }
            finally
            {
                // Goes through InvokeAsync so the re-render runs on the renderer's context even
                // when callers such as the pager fire this without awaiting.
                await InvokeAsync(StateHasChanged);
            }
        }
        /// <summary>
        /// Row the user last clicked; drives the row highlight, the Edit and Select buttons, and
        /// the value returned by OnSubmit. It is not cleared when the page changes.
        /// </summary>
        private CustomerDTO? selectedCustomer { get; set; }
        /// <summary>
        /// A null event argument or a null Item clears the selection.
        /// </summary>
        void RowClickEvent(TableRowClickEventArgs<CustomerDTO> tableRowClickEventArgs)
        {
            selectedCustomer = tableRowClickEventArgs?.Item ?? null;
        }
        /// <summary>
        /// Passed to MudTable as RowClassFunc: the clicked row gets the "selected" CSS class and
        /// every other row gets no class.
        /// </summary>
        string SelectedRowClassFunc(CustomerDTO element, int rowNumber)
        {
            if (selectedCustomer != null && selectedCustomer == element)
            {
                return "selected";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Moves to a zero-based page. It ignores negative indexes, and indexes at or past
        /// PagesCount when a count is known. Example: with PagesCount 3 on PagIdx 2, Next asks for
        /// 3 and returns early; on PagIdx 0, Previous asks for -1 and returns early.
        /// </summary>
        protected async Task OnPagingChange(int pIndex)
        {
            // When PagesCount is 0 only the negative check applies, but the pager buttons are not
            // rendered in that case.
            if ((model.PagesCount > 0 && model.PagesCount <= pIndex)
                || pIndex < 0)
            {
                return;
            }
            model.PagIdx = pIndex;
            await FetchData();
        }

        /// <summary>
        /// A new filter always starts from the first page, since the old PagIdx may not exist in
        /// the new result set.
        /// </summary>
        protected async Task OnFilter()
        {
            model.PagIdx = 0;
            await FetchData();
        }

        /// <summary>
        /// Clears every search criterion and reloads from page 0 through OnFilter.
        /// </summary>
        private async Task Reset()
        {
            model.FromDate = null;
            model.ToDate = null;
            model.OrderTypes = null;
            model.Filter = null;
            model.PagIdx = 0;
            await OnFilter();
        }
        /// <summary>
        /// When non-null, the dialog body shows the add/edit form for this customer instead of the
        /// table. A fresh CustomerDTO means "add new".
        /// </summary>
        CustomerDTO? editCustomer { get; set; }
        /// <summary>
        /// Opens the on-screen keyboard dialog and copies the typed text into model.Filter. It does
        /// not run the search itself. A cancel leaves the filter unchanged.
        /// </summary>
        async Task OnOpenKeyBoard()
        {
            try
            {
                var dialogParameters = new DialogParameters<AlphanumericKeyboardDialog>();
                var dialogOption = new DialogOptions()
                {
                    CloseButton = true,
                    MaxWidth = MaxWidth.Medium,
                    FullWidth = true,
                    BackdropClick = false
                };
                var dialog = dialogService
                        .ShowAsync<AlphanumericKeyboardDialog>("KEYBOARD", dialogParameters, dialogOption);
                var result = await (await dialog).Result;

                if (result?.Canceled == true)
                {
                    return;
                }
                // Data that is not a string becomes null through the as cast, which clears the
                // filter.
                model.Filter = result.Data as string;
            }
            catch
            {
                
            }
        }
        /// <summary>
        /// Select button handler; closes the dialog with the selected customer as its result data.
        /// Nothing happens if no row is selected.
        /// </summary>
        void OnSubmit()
        {
            if (selectedCustomer != null)
            {
                MudDialog.Close(DialogResult.Ok(selectedCustomer));
            }
        }
        /// <summary>
        /// Close button handler; ends the dialog as canceled, so the caller gets no customer.
        /// </summary>
        void OnCancel()
        {
            MudDialog.Cancel();
        }

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Add New goes through the same permission check as editing by passing null to OnEdit.
        /// </summary>
        async Task OnAddNew()
        {
            try
            {
                await OnEdit(null);                
            }
            catch 
            {
                
            }
        }
        /// <summary>
        /// Switches the dialog into form mode. Both adding and editing require the CreateCustomer
        /// permission; if it is denied, editCustomer stays null and the table stays visible.
        /// </summary>
        async Task OnEdit(CustomerDTO? customer)
        {
            try
            {
                if(!await checkPermissionsService.ValidatePermission( RolePermissionType.CreateCustomer))
                {
                    return;
                }
                // A null argument means add: a new empty CustomerDTO is created for the form.
                editCustomer = customer ?? new();
            }
            catch
            {
                
            }
        }
        /// <summary>
        /// Callback from AddEditCustomer after save. Clearing editCustomer returns to the table,
        /// and FetchData reloads it with the current filter and page so the change is visible. The
        /// saved customer argument is not used for selection.
        /// </summary>
        async  Task OnSubmitCustomer(CustomerDTO customer)
        {
            editCustomer = null;
            await FetchData();
        }

        /// <summary>
        /// Builds the dialog by hand. Sequence numbers are fixed literals per source position so
        /// the renderer can diff between renders; keep new ones constant and unique within each
        /// builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                // Edit mode: only AddEditCustomer is rendered, and the early return skips the
                // search table completely.
                if (editCustomer != null)
                {
                    content.OpenComponent<MudContainer>(2);
                    content.AddComponentParameter(3, "Class", "ui-dialog-body");
                    content.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
                    {
                        container.OpenComponent<AddEditCustomer>(5);
                        container.AddComponentParameter(6, "data", editCustomer);
                        container.AddComponentParameter(7, "OnSubmit", EventCallback.Factory.Create<CustomerDTO>(this, OnSubmitCustomer));
                        container.CloseComponent();
                    }));
                    content.CloseComponent();
                    // Returning from the fragment lambda ends only this content fragment;
                    // DialogActions below still renders but is empty while editing.
                    return;
                }
                content.OpenComponent<MudContainer>(8);
                content.AddComponentParameter(9, "Class", "ui-dialog-body");
                content.AddAttribute(10, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<EditForm>(11);
                    container.AddComponentParameter(12, "Model", model);
                    // Submitting the form (for example Enter in the search box) reloads with the
                    // current PagIdx. Unlike the Search button, it does not reset to page 0.
                    container.AddComponentParameter(13, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, FetchData));
                    container.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        form.OpenComponent<DataAnnotationsValidator>(15);
                        form.CloseComponent();
                        form.OpenComponent<MudCard>(17);
                        form.AddComponentParameter(18, "Elevation", 0);
                        form.AddAttribute(19, "ChildContent", (RenderFragment)(card =>
                        {
                            card.OpenComponent<MudCardContent>(20);
                            card.AddAttribute(21, "ChildContent", (RenderFragment)(cardContent =>
                            {
                                cardContent.OpenComponent<MudGrid>(22);
                                cardContent.AddAttribute(23, "ChildContent", (RenderFragment)(grid =>
                                {
                                    grid.OpenComponent<MudItem>(24);
                                    grid.AddComponentParameter(25, "xs", 12);
                                    grid.AddAttribute(26, "ChildContent", (RenderFragment)(item => BuildCustomerTable(item)));
                                    grid.CloseComponent();
                                }));
                                cardContent.CloseComponent();
                            }));
                            card.CloseComponent();
                        }));
                        form.CloseComponent();
                    }));
                    container.CloseComponent();
                }));
                content.CloseComponent();
            }));
            // Footer with the pager and action buttons, shown only in table mode.
            builder.AddAttribute(117, "DialogActions", (RenderFragment)(actions =>
            {
                if (editCustomer == null)
                {
                    actions.OpenComponent<MudStack>(118);
                    actions.AddComponentParameter(119, "Row", true);
                    // StretchItems.Middle lets the pager stretch in the middle. The first, empty
                    // paper is a placeholder that keeps the pager between it and the buttons.
                    actions.AddComponentParameter(120, "StretchItems", (StretchItems?)StretchItems.Middle);
                    actions.AddComponentParameter(121, "AlignItems", (AlignItems?)AlignItems.Center);
                    actions.AddComponentParameter(122, "Spacing", 2);
                    actions.AddAttribute(123, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudPaper>(124);
                        stack.AddComponentParameter(125, "Elevation", 0);
                        stack.AddComponentParameter(126, "Square", true);
                        stack.CloseComponent();

                        stack.OpenComponent<MudPaper>(128);
                        stack.AddComponentParameter(129, "Elevation", 0);
                        stack.AddComponentParameter(130, "Square", true);
                        stack.AddAttribute(131, "ChildContent", (RenderFragment)(paper => BuildPager(paper)));
                        stack.CloseComponent();

                        stack.OpenComponent<MudPaper>(159);
                        stack.AddComponentParameter(160, "Elevation", 0);
                        stack.AddComponentParameter(161, "Square", true);
                        stack.AddAttribute(162, "ChildContent", (RenderFragment)(paper => BuildActionButtons(paper)));
                        stack.CloseComponent();
                    }));
                    actions.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the MudTable with a search toolbar, four columns, and empty and loading
        /// placeholders. Rows are the current model.Ldata page.
        /// </summary>
        void BuildCustomerTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<CustomerDTO>>(27);
            // Reads model.Ldata at render time, so after FetchData replaces the model the next
            // render shows the new page.
            builder.AddComponentParameter(28, "Items", (IEnumerable<CustomerDTO>)model.Ldata);
            builder.AddComponentParameter(29, "Breakpoint", Breakpoint.Md);
            builder.AddComponentParameter(30, "HorizontalScrollbar", false);
            builder.AddComponentParameter(31, "FixedHeader", true);
            builder.AddComponentParameter(32, "FixedFooter", true);
            builder.AddComponentParameter(33, "Elevation", 0);
            builder.AddComponentParameter(34, "Striped", false);
            builder.AddComponentParameter(35, "LoadingProgressColor", Color.Primary);
            builder.AddComponentParameter(36, "Dense", false);
            builder.AddComponentParameter(37, "Hover", true);
            // Row clicks update selectedCustomer. RowClassFunc then re-evaluates each row to move
            // the highlight.
            builder.AddComponentParameter(38, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<CustomerDTO>>(this, RowClickEvent));
            builder.AddComponentParameter(39, "RowClassFunc", new Func<CustomerDTO, int, string>(SelectedRowClassFunc));
            builder.AddAttribute(40, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<Textboxctr<string>>(41);
                // For reads model.Filter through this, so it keeps pointing at the current model
                // after FetchData swaps it.
                toolbar.AddComponentParameter(42, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => model.Filter));
                toolbar.AddComponentParameter(43, "Label", languageContainerService.Keys["Search"]);
                toolbar.AddComponentParameter(44, "MarginType", Margin.Dense);
                // Clearing the text box runs a search from page 0 at once, so clearing the filter
                // also resets the list.
                toolbar.AddComponentParameter(45, "OnClearEvent", EventCallback.Factory.Create(this, OnFilter));
                toolbar.AddComponentParameter(46, "Value", model.Filter);
                // Typing only updates the filter. The search runs on the Search button, on form
                // submit, or on clear.
                toolbar.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
                {
                    model.Filter = value;
                }));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudSpacer>(49);
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudButton>(51);
                toolbar.AddComponentParameter(52, "Variant", Variant.Filled);
                toolbar.AddComponentParameter(53, "Size", Size.Large);
                toolbar.AddComponentParameter(54, "Color", Color.Warning);
                toolbar.AddComponentParameter(55, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                toolbar.AddComponentParameter(56, "FullWidth", false);
                // Search button resets to page 0 and reloads through OnFilter.
                toolbar.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFilter));
                toolbar.AddComponentParameter(58, "Class", "ma-1");
                toolbar.AddAttribute(59, "ChildContent", (RenderFragment)(text => text.AddContent(60, "Search")));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudButton>(62);
                toolbar.AddComponentParameter(63, "Variant", Variant.Filled);
                toolbar.AddComponentParameter(64, "Size", Size.Large);
                toolbar.AddComponentParameter(65, "Color", Color.Dark);
                toolbar.AddComponentParameter(66, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>");
                toolbar.AddComponentParameter(67, "FullWidth", false);
                // Permission-checked; it switches the dialog to the empty add form.
                toolbar.AddComponentParameter(68, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddNew));
                toolbar.AddComponentParameter(69, "Class", "ma-1");
                toolbar.AddAttribute(70, "ChildContent", (RenderFragment)(text => text.AddContent(71, "Add New")));
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(72, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(73);
                header.AddAttribute(74, "ChildContent", (RenderFragment)(text => text.AddContent(75, languageContainerService.Keys["FullName"])));
                header.CloseComponent();
                header.OpenComponent<MudTh>(77);
                header.AddAttribute(78, "ChildContent", (RenderFragment)(text => text.AddContent(79, languageContainerService.Keys["Email"])));
                header.CloseComponent();
                header.OpenComponent<MudTh>(81);
                header.AddAttribute(82, "ChildContent", (RenderFragment)(text => text.AddContent(83, languageContainerService.Keys["PhoneNumber"])));
                header.CloseComponent();
                header.OpenComponent<MudTh>(85);
                header.AddAttribute(86, "ChildContent", (RenderFragment)(text => text.AddContent(87, languageContainerService.Keys["Address"])));
                header.CloseComponent();
            }));
            // One row per customer. Null-conditional access leaves a cell empty when Person,
            // Contact or Address is missing, instead of failing the render.
            builder.AddAttribute(88, "RowTemplate", (RenderFragment<CustomerDTO>)(contextData => row =>
            {
                row.OpenComponent<MudTd>(89);
                row.AddComponentParameter(90, "DataLabel", languageContainerService.Keys["FullName"]);
                row.AddAttribute(91, "ChildContent", (RenderFragment)(text => text.AddContent(92, contextData.Person?.FullName)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(94);
                row.AddComponentParameter(95, "DataLabel", languageContainerService.Keys["Email"]);
                row.AddAttribute(96, "ChildContent", (RenderFragment)(text => text.AddContent(97, contextData.Contact?.Email)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(99);
                row.AddComponentParameter(100, "DataLabel", languageContainerService.Keys["PhoneNumber"]);
                row.AddAttribute(101, "ChildContent", (RenderFragment)(text => text.AddContent(102, contextData.Contact?.PhoneNumber)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(104);
                row.AddComponentParameter(105, "DataLabel", languageContainerService.Keys["Address"]);
                row.AddAttribute(106, "ChildContent", (RenderFragment)(text => text.AddContent(107, contextData.Address?.FullAddress)));
                row.CloseComponent();
            }));
            builder.AddAttribute(108, "NoRecordsContent", (RenderFragment)(noRecords =>
            {
                noRecords.OpenComponent<MudText>(109);
                noRecords.AddAttribute(110, "ChildContent", (RenderFragment)(text => text.AddContent(111, languageContainerService.Keys["NoElementsFounds"])));
                noRecords.CloseComponent();
            }));
            builder.AddAttribute(112, "LoadingContent", (RenderFragment)(loading =>
            {
                loading.OpenComponent<MudText>(113);
                loading.AddAttribute(114, "ChildContent", (RenderFragment)(text => text.AddContent(115, languageContainerService.Keys["Loading"])));
                loading.CloseComponent();
            }));
            // Keeps the latest MudTable instance in tableData after each render.
            builder.AddComponentReferenceCapture(116, value => tableData = (MudTable<CustomerDTO>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders Previous, a "page / count" label and Next, all only when the server reported at
        /// least one page.
        /// </summary>
        void BuildPager(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(132);
            builder.AddComponentParameter(133, "Row", true);
            builder.AddComponentParameter(134, "StretchItems", (StretchItems?)StretchItems.None);
            builder.AddComponentParameter(135, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddComponentParameter(136, "Spacing", 2);
            builder.AddComponentParameter(137, "Justify", (Justify?)Justify.Center);
            builder.AddAttribute(138, "ChildContent", (RenderFragment)(pager =>
            {
                // Hidden when PagesCount is 0 or the model is null, for example before the first
                // response or when there are no results.
                if (model?.PagesCount > 0)
                {
                    pager.OpenComponent<MudIconButton>(139);
                    pager.AddComponentParameter(140, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M2,12c0,5.52,4.48,10,10,10s10-4.48,10-10c0-5.52-4.48-10-10-10C6.48,2,2,6.48,2,12z M12,11l4,0v2l-4,0l0,3l-4-4l4-4L12,11 z\"/></g>");
                    pager.AddComponentParameter(141, "Variant", Variant.Text);
                    pager.AddComponentParameter(142, "Color", Color.Primary);
                    pager.AddComponentParameter(143, "Size", Size.Large);
                    pager.AddComponentParameter(144, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) =>
                    {
                        if (model != null)
                        {
                            // The task is discarded; OnPagingChange rejects out-of-range pages,
                            // and FetchData re-renders when it completes.
                            _ = OnPagingChange(model.PagIdx - 1);
                        }
                    }));
                    pager.CloseComponent();

                    pager.OpenComponent<MudText>(146);
                    pager.AddComponentParameter(147, "Align", Align.Center);
                    pager.AddComponentParameter(148, "Typo", Typo.button);
                    // PagIdx is zero-based, so it shows one higher: PagIdx 0 with PagesCount 5
                    // reads "1 / 5".
                    pager.AddAttribute(149, "ChildContent", (RenderFragment)(text => text.AddContent(150, $"{model.PagIdx + 1} / {model?.PagesCount}")));
                    pager.CloseComponent();

                    pager.OpenComponent<MudIconButton>(152);
                    pager.AddComponentParameter(153, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M22,12c0-5.52-4.48-10-10-10S2,6.48,2,12c0,5.52,4.48,10,10,10S22,17.52,22,12z M12,13l-4,0v-2l4,0V8l4,4l-4,4V13z\"/></g>");
                    pager.AddComponentParameter(154, "Variant", Variant.Text);
                    pager.AddComponentParameter(155, "Color", Color.Primary);
                    pager.AddComponentParameter(156, "Size", Size.Large);
                    pager.AddComponentParameter(157, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) =>
                    {
                        if (model != null)
                        {
                            _ = OnPagingChange(model.PagIdx + 1);
                        }
                    }));
                    pager.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Right-aligned footer buttons: Close is always shown, while Edit and Select appear only
        /// after a row has been clicked.
        /// </summary>
        void BuildActionButtons(RenderTreeBuilder builder)
        {
            builder.OpenElement(163, "div");
            builder.AddAttribute(164, "style", "text-align:right;");
            builder.AddAttribute(165, "class", "ml-auto");

            builder.OpenComponent<MudButton>(166);
            builder.AddComponentParameter(167, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(168, "Variant", Variant.Filled);
            builder.AddComponentParameter(169, "Color", Color.Error);
            builder.AddComponentParameter(170, "Size", Size.Large);
            builder.AddComponentParameter(171, "Class", "ma-1");
            // Close cancels the dialog, even when a row is selected.
            builder.AddComponentParameter(172, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
            builder.AddAttribute(173, "ChildContent", (RenderFragment)(text => text.AddContent(174, languageContainerService.Keys["Close"])));
            builder.CloseComponent();

            // Edit and Select both act on selectedCustomer, so they are rendered only when it is
            // set.
            if (selectedCustomer != null)
            {
                builder.OpenComponent<MudButton>(175);
                builder.AddComponentParameter(176, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(177, "Variant", Variant.Filled);
                builder.AddComponentParameter(178, "Color", Color.Dark);
                builder.AddComponentParameter(179, "Size", Size.Large);
                builder.AddComponentParameter(180, "Class", "ma-1");
                // Passes the selected customer to the same permission-checked path as Add New,
                // opening AddEditCustomer pre-filled with it.
                builder.AddComponentParameter(181, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async (MouseEventArgs e) =>
                {
                    await OnEdit(selectedCustomer);
                }));
                builder.AddAttribute(182, "ChildContent", (RenderFragment)(text => text.AddContent(183, languageContainerService.Keys["Edit"])));
                builder.CloseComponent();

                builder.OpenComponent<MudButton>(185);
                builder.AddComponentParameter(186, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(187, "Variant", Variant.Filled);
                builder.AddComponentParameter(188, "Color", Color.Dark);
                builder.AddComponentParameter(189, "Size", Size.Large);
                builder.AddComponentParameter(190, "Class", "ma-1");
                // Select returns the selected customer to the dialog's caller through OnSubmit.
                builder.AddComponentParameter(191, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmit));
                builder.AddAttribute(192, "ChildContent", (RenderFragment)(text => text.AddContent(193, languageContainerService.Keys["Select"])));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
    }
}
