/*
 * Displays a dismissible banner warning that the license is near or past expiry. The notice is
 * fetched from the license client service once after the first render and again whenever the
 * notification service raises its license-expiring event, which also undoes an earlier dismissal.
 * The text comes from localized format strings chosen by whether the notice is in grace, urgent,
 * or neither. A disposed flag and the event unsubscription in Dispose stop late fetches or events
 * from touching the component after it is removed.
 */
using DBModel.DTO;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using ShareServices.ClientServices;
using AKSoftware.Localization.MultiLanguages;
using MudBlazor;

namespace Pos.Components.Components;

public class LicenseExpiryBanner : ComponentBase, IDisposable
{
    [Inject] private ILicenseClientService licenseClientService { get; set; } = default!;
    [Inject] private INotificationService notificationService { get; set; } = default!;
    [Inject] private IDialogService dialogService { get; set; } = default!;
    [Inject] private IJSRuntime jsRuntime { get; set; } = default!;
    [Inject] private NavigationManager navigationManager { get; set; } = default!;
    [Inject] private ILanguageContainerService languageContainerService { get; set; } = default!;
    [Inject] private ISnackbar snackbar { get; set; } = default!;
    [Inject] private IConfiguration config { get; set; } = default!;
    /// <summary>
    /// Null until the first successful fetch; while null nothing is rendered.
    /// </summary>
    private LicenseExpiryNoticeDTO? notice;
    /// <summary>
    /// Kept in memory only; set by the close button and cleared only by a new expiry notification,
    /// not by a plain reload.
    /// </summary>
    private bool dismissed;
    /// <summary>
    /// Set in Dispose and checked around the awaited fetch so a result arriving after removal is
    /// dropped instead of rendered.
    /// </summary>
    private bool disposed;

    protected override void OnInitialized()
    {
        // Subscribed here and removed in Dispose; without the removal the service would keep
        // calling into a discarded component.
        notificationService.OnLicenseExpiringNotificationEvent += OnLicenseExpiringNotification;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Loading waits for the first render, so the page first shows without the banner and it
        // appears once the fetch finishes.
        if (firstRender)
            await LoadNoticeAsync();
    }

    private async Task LoadNoticeAsync()
    {
        // Checked both before the call and after the await, because disposal can happen while the
        // fetch is in progress.
        if (disposed) return;
        // Any exception from the fetch is swallowed, leaving the previous notice, or none, on
        // screen.
        try
        {
            var expiryNotice = await licenseClientService.GetExpiryNoticeAsync();
            if (disposed) return;
            notice = expiryNotice;
            await InvokeAsync(StateHasChanged);
        }
        catch { }
    }

    private void OnLicenseExpiringNotification()
    {
        try
        {
            // The event may be raised off the renderer's thread, so the work is marshalled through
            // InvokeAsync; the returned task is not awaited and errors inside are swallowed.
            _ = InvokeAsync(async () =>
            {
                try
                {
                    // Clearing dismissed first makes a fresh notification show the banner again
                    // even if the user closed it.
                    dismissed = false;
                    await LoadNoticeAsync();
                }
                catch { }
            });
        }
        catch { }
    }

    private void Dismiss() => dismissed = true;

    /// <summary>
    /// Picks one of three localized templates; a missing business name or date becomes an empty
    /// string in the text.
    /// </summary>
    private string BuildMessage()
    {
        var businessName = notice?.BusinessName ?? "";
        var expiryStr = notice?.ExpirationDate?.ToString("MM/dd/yyyy") ?? "";

        // Grace is tested first, so a notice both in grace and urgent gets the grace message; the
        // fixed value 72 is passed as the second format argument.
        if (notice?.InGrace == true)
        {
            var graceEndsStr = notice.GraceEndsUtc?.ToString("MM/dd/yyyy") ?? "";
            return string.Format(
                languageContainerService.Keys["LicenseGracePeriod"],
                expiryStr, 72, graceEndsStr);
        }

        if (notice?.Urgent == true)
        {
            var days = notice.DaysLeft;
            // Chooses the singular key only for exactly one day; for example DaysLeft 1 uses "Day"
            // and DaysLeft 3 uses "Days".
            var dayWord = languageContainerService.Keys[days == 1 ? "Day" : "Days"];
            return string.Format(
                languageContainerService.Keys["LicenseExpiringUrgent"],
                businessName, days, dayWord, expiryStr);
        }

        // Fallback when the notice is neither in grace nor urgent, using only business name and
        // expiry date.
        return string.Format(
            languageContainerService.Keys["LicenseExpiringSoon"],
            businessName, expiryStr);
    }

    public void Dispose()
    {
        disposed = true;
        notificationService.OnLicenseExpiringNotificationEvent -= OnLicenseExpiringNotification;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Shows the banner only when a notice exists, its Show flag is set and the user has not
        // dismissed it.
        if (notice != null && notice.Show && !dismissed)
        {
            builder.OpenElement(0, "div");
            // Urgent notices add a modifier class and pick the other icon below.
            builder.AddAttribute(1, "class", "license-expiry-banner " + (notice.Urgent ? "license-expiry-banner--urgent" : ""));

            builder.OpenComponent<MudIcon>(2);
            builder.AddAttribute(3, "Icon", notice.Urgent
                ? "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-2h2v2zm0-4h-2V7h2v6z\"/>"
                : "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g><path d=\"M12,5.99L19.53,19H4.47L12,5.99 M12,2L1,21h22L12,2L12,2z\"/><polygon points=\"13,16 11,16 11,18 13,18\"/><polygon points=\"13,10 11,10 11,15 13,15\"/></g></g></g>");
            builder.AddAttribute(4, "Size", Size.Medium);
            builder.AddAttribute(5, "Class", "license-expiry-banner__icon");
            builder.CloseComponent();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "license-expiry-banner__text");

            builder.OpenComponent<MudText>(9);
            builder.AddAttribute(10, "Typo", Typo.subtitle2);
            builder.AddAttribute(11, "Class", "license-expiry-banner__title");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(13, languageContainerService.Keys["LicenseNotice"]);
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(15);
            builder.AddAttribute(16, "Typo", Typo.body2);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(message =>
            {
                message.AddContent(18, BuildMessage());
            }));
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenComponent<MudIconButton>(20);
            builder.AddAttribute(21, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
            builder.AddAttribute(22, "Size", Size.Medium);
            builder.AddAttribute(23, "Color", Color.Inherit);
            builder.AddAttribute(24, "Class", "license-expiry-banner__close");
            // Dismiss only sets the flag; the EventCallback re-renders the component afterwards,
            // which hides the banner.
            builder.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Dismiss));
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
