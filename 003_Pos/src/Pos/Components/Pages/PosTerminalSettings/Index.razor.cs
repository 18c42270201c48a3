/*
 * Code-behind for a Blazor page that edits one POS terminal settings record and can test the
 * payment device it points to. FetchData loads the record into data, and the form edits that
 * object. OnSubmit and OnPrintTest validate it through the FluentValidation component, save it
 * through the settings service, and then reload it. Every operation calls layout.ShowHideLoading
 * once before its work and once in a finally block, so the calls stay paired even when nested.
 */
using AKSoftware.Localization.MultiLanguages;
using Blazored.FluentValidation;
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Pos.Components.Layout;
using Pos.Services;
using ShareServices.ClientServices;
using Severity = MudBlazor.Severity;

namespace Pos.Components.Pages.PosTerminalSettings
{
    public partial class Index : IDisposable
    {
        /// <summary>
        /// Read by OnSubmit and OnPrintTest, so it must be assigned before either runs.
        /// </summary>
        private FluentValidationValidator _fluentValidation;
        #region Layout
        [CascadingParameter] public PosScreenLayout layout { set; get; }
        #endregion
        #region Variable
        /// <summary>
        /// The form's model. It is replaced by the saved result and again by each FetchData.
        /// </summary>
        PosTerminalSettingsTB data { set; get; }
        [Inject] IPosTerminalSettingsService service { get; set; }
        [Inject] IPaymentGatewayService paymentGatewayService { get; set; }
        #endregion
        #region SystemMethod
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
        #endregion
        #region Sub Method
        private async Task FetchData()
        {
            await layout.ShowHideLoading();
            try
            {
                data = await service.GetFirstAsync();
                // When nothing is stored yet, a blank record gives the form a target, and the
                // first save sends it to SaveAsync.
                data = data ?? new PosTerminalSettingsTB();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                await layout.ShowHideLoading();
            }
        }

        public async Task OnSubmit() 
        {
            await layout.ShowHideLoading();
            try 
            {
                if (await _fluentValidation.ValidateAsync()) 
                {
                    var r = await service.SaveAsync(data);
                    // A null result counts as a failed save, and data keeps the user's unsaved
                    // edits.
                    if (r == null)
                    {
                        snackbar.Add(languageContainerService.Keys["DataSaveError"], Severity.Error);
                        return;
                    }   
                    data = r;
                    snackbar.Add(languageContainerService.Keys["DataSaveSuccessfully"], Severity.Success);
                    // Reloads the stored record so the form shows what the service kept.
                    await FetchData();
                }
            }
            catch (Exception ex) 
            {
                snackbar.Add(ex.Message, Severity.Error);
                return;
            }
            finally 
            {
                await layout.ShowHideLoading();
            }
        }

        public async Task OnCancel() 
        {
            // Discards edits by reloading the stored record.
            FetchData();
        }
        public async Task OnPrintTest()
        {
            await layout.ShowHideLoading();
            try
            {
                if (await _fluentValidation.ValidateAsync())
                {
                    var r = await service.SaveAsync(data);
                    // Returns with no message, but the finally block still reloads the record.
                    if (r == null)
                        return;
                    data = r;
                    var test =await this.paymentGatewayService.Device_Ping(data);
                    // Only a true Result with a connected device counts as success. A null test
                    // reaches the failure message with an empty reason.
                    if (test?.Result == true && test.Data.connected)
                    {
                        this.snackbar.Add("Device Connected", Severity.Success);
                        return;
                    }
                    this.snackbar.Add($"Device Connection Fail: {test?.Message}", Severity.Error);

                }
            }
            catch (Exception ex)
            {
                snackbar.Add(ex.Message, Severity.Error);
                return;
            }
            finally
            {
                // Runs after success, failure or an exception, so the form always ends showing the
                // stored values.
                await FetchData();
                await layout.ShowHideLoading();
            }
        }
        public void Dispose()
        {
        }
        public async Task OpenDrawer()
        {
            layout?.OpenDrawer();
        }
        #endregion
    }
}
