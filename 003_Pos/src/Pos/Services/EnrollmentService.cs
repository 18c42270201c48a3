using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using DBModel;
using DBModel.DTO;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Pos.Helper;
using ShareLibrary;

namespace Pos.Services
{
	/// <summary>
	/// Enrolls/recovers this POS terminal against the central ActivationCode service.
	/// </summary>
	public class EnrollmentService : IEnrollmentService
	{
		/// <summary>The enrolment registry; the host sets it from the setting "RegistryUrl" so runs point at this machine.</summary>
		public static string RegistryUrl { get; set; } = "https://license.registry.example/";

		private readonly IStationSettingsService stationSettingsService;
		private readonly JsonSerializerOptions _options;

		public EnrollmentService(IStationSettingsService stationSettingsService)
		{
			this.stationSettingsService = stationSettingsService;
			_options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
		}

		/// <summary>
		/// Each call builds a new HttpClient on the shared handler. The timeout defaults to 20
		/// seconds; redemption uses 30.
		/// </summary>
		private static HttpClient CreateClient(int timeoutSeconds = 20) =>
			new HttpClient(ShareLibrary.Helper.CreateHttpClientHandler()) { Timeout = TimeSpan.FromSeconds(timeoutSeconds) };

		public async Task<EnrollmentOutcome> EnrollAsync(string codeOrQr)
		{
			// Empty or unparsable codes fail before any network call. Message keys are returned as
			// they are.
			if (string.IsNullOrWhiteSpace(codeOrQr)) return Fail("EmptyActivationCode");
			if (!Enrollment.TryParseActivationCode(codeOrQr, out var businessCode)) return Fail("InvalidActivationCode");

			// Two steps: the central registry maps the business code to that business's API, then
			// the code is redeemed there.
			var apiUrl = await ResolveBusinessAsync(businessCode);
			if (string.IsNullOrWhiteSpace(apiUrl)) return Fail("ActivationCodeNotFound");

			return await RedeemAsync(apiUrl, businessCode);
		}

		private async Task<string> ResolveBusinessAsync(string businessCode)
		{
			try
			{
				using var client = CreateClient();
				// The business code is escaped because it goes into the query string.
				var url = ShareLibrary.Helper.NormalizeUrl(RegistryUrl + "/api/Business/ResolveAsync?code=" + Uri.EscapeDataString(businessCode));
				var response = await client.GetAsync(url);
				var content = await response.Content.ReadAsStringAsync();
				var result = JsonSerializer.Deserialize<ApiResponseDTO<BusinessEndpointDTO>>(content, _options);
				// Only a success flag with a non-blank ApiUrl counts. Any other reply or an
				// exception yields null, which callers report as ActivationCodeNotFound.
				if (result?.Result == true && !string.IsNullOrWhiteSpace(result.Data?.ApiUrl))
				{
					return result.Data.ApiUrl;
				}
				PosLog.Warn($"Enrollment: el registro no resolvio el negocio {businessCode}. {result?.Message}");
			}
			catch (Exception ex)
			{
				PosLog.Warn($"Enrollment: no se pudo contactar con el registro central. {ex.Message}");
			}
			return null;
		}

		/// <summary>Redeems the code against the business API and applies the returned endpoint.</summary>
		private async Task<EnrollmentOutcome> RedeemAsync(string apiUrl, string businessCode)
		{
			try
			{
				using var client = CreateClient(30);
				var deviceId = await stationSettingsService.GetDeviceIdNumber();
				var request = new RedeemEnrollmentDTO
				{
					Code = businessCode,
					DeviceId = Guid.TryParse(deviceId, out var guid) ? guid : Guid.Empty,
					DeviceName = DeviceInfo.Current.Name,
					Platform = $"{DeviceInfo.Current.Platform} {DeviceInfo.Current.VersionString}",
					AppVersion = "1.0.2431.386+260828.0626"
				};

				var content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
				var url = ShareLibrary.Helper.NormalizeUrl(apiUrl + "/api/DeviceEnrollment/RedeemAsync");
				var response = await client.PostAsync(url, content);
				var body = await response.Content.ReadAsStringAsync();
				var result = JsonSerializer.Deserialize<ApiResponseDTO<EnrollmentResultDTO>>(body, _options);

				// A rejected redemption passes the server's message through, which may be null.
				if (result?.Result != true || result.Data == null)
				{
					return new EnrollmentOutcome { Success = false, Message = result?.Message };
				}

				return await ApplyEnrollmentAsync(result.Data, apiUrl, businessCode);
			}
			catch (Exception ex)
			{
				PosLog.Warn($"Enrollment: fallo el canje. {ex.Message}");
				return new EnrollmentOutcome { Success = false, Message = ex.Message };
			}
		}

		/// <summary>Persists the enrollment outcome and switches this POS to the business API.</summary>
		private async Task<EnrollmentOutcome> ApplyEnrollmentAsync(EnrollmentResultDTO data, string fallbackUrl, string businessCode)
		{
			// The server's address and business code take priority; the registry-resolved address
			// and the typed code are used only when the server sends blanks.
			var apiUrl = string.IsNullOrWhiteSpace(data.ApiUrl) ? fallbackUrl : data.ApiUrl;
			var settings = await stationSettingsService.GetFirstAsync() ?? new StationSettingsTB();
			// Captured before overwriting, so UrlChanged can compare old and new.
			var previousUrl = settings.ApiUrl ?? string.Empty;

			settings.ApiUrl = apiUrl;
			settings.BusinessCode = string.IsNullOrWhiteSpace(data.BusinessCode) ? businessCode : data.BusinessCode;
			settings.EnrolledUtc = DateTime.UtcNow;
			settings.LocationId = data.LocationId;

			if (string.IsNullOrWhiteSpace(settings.DeviceId))
			{
				settings.DeviceId = await stationSettingsService.GetDeviceIdNumber();
			}
			// A server-supplied station name always overwrites. "Station" is used only when
			// neither side has a name.
			if (!string.IsNullOrWhiteSpace(data.StationName))
			{
				settings.Name = data.StationName;
			}
			else if (string.IsNullOrWhiteSpace(settings.Name))
			{
				settings.Name = "Station";
			}

			// Settings are saved first. A failed save returns before the secret is stored or the
			// global base address switched, so the process keeps using the old API.
			if (await stationSettingsService.SaveAsync(settings) == null)
			{
				return Fail("DataSaveError");
			}

			await StoreDeviceSecretAsync(data.DeviceSecret);
			ShareLibrary.Helper.BaseAddress = apiUrl;

			PosLog.Info($"Enrollment: terminal enrolada contra {apiUrl}.");
			return new EnrollmentOutcome { Success = true, ApiUrl = apiUrl, UrlChanged = !string.Equals(previousUrl, apiUrl, StringComparison.OrdinalIgnoreCase) };
		}

		private static async Task StoreDeviceSecretAsync(string secret)
		{
			// A blank secret leaves both the stored secret and Helper.DeviceSecret untouched.
			if (string.IsNullOrWhiteSpace(secret))
			{
				return;
			}
			try
			{
				// WaitAsync throws after 5 seconds, which drops through to the Preferences
				// fallback.
				await SecureStorage.Default.SetAsync("enroll_device_secret", secret).WaitAsync(TimeSpan.FromSeconds(5));
				ShareLibrary.Helper.DeviceSecret = secret;
				return;
			}
			catch
			{
				// SecureStorage blocks on Windows without OS support; Preferences below is the cross-platform fallback.
			}
			try
			{
				Preferences.Set("enroll_device_secret", secret);
			}
			catch
			{
			}
			// Set even if both stores failed, so this process still holds the secret, though it
			// may not survive a restart.
			ShareLibrary.Helper.DeviceSecret = secret;
		}

		/// <summary>
		/// Requires a stored business code. The registry is asked again, and the result is saved
		/// and applied only when the address differs, ignoring case.
		/// </summary>
		public async Task<EnrollmentOutcome> TryRecoverUrlAsync()
		{
			try
			{
				var settings = await stationSettingsService.GetFirstAsync();
				if (settings == null || string.IsNullOrWhiteSpace(settings.BusinessCode))
				{
					return Fail("NotEnrolled");
				}

				var apiUrl = await ResolveBusinessAsync(settings.BusinessCode);
				if (string.IsNullOrWhiteSpace(apiUrl))
				{
					return new EnrollmentOutcome { Success = false, Message = "ActivationCodeNotFound" };
				}

				var changed = !string.Equals(settings.ApiUrl, apiUrl, StringComparison.OrdinalIgnoreCase);
				if (changed)
				{
					settings.ApiUrl = apiUrl;
					await stationSettingsService.SaveAsync(settings);
					ShareLibrary.Helper.BaseAddress = apiUrl;
					PosLog.Info($"Enrollment: el servidor de este negocio cambio a {apiUrl}.");
				}

				return new EnrollmentOutcome { Success = true, ApiUrl = apiUrl, UrlChanged = changed };
			}
			catch (Exception ex)
			{
				PosLog.Warn($"Enrollment: fallo la recuperacion de la URL. {ex.Message}");
				return new EnrollmentOutcome { Success = false, Message = ex.Message };
			}
		}

        /// <summary>
        /// Needs a stored API address, no secret in memory, and a GUID device id. Any failure
        /// returns false.
        /// </summary>
        public async Task<bool> TryAdoptAsync()
		{
			try
			{
				var settings = await stationSettingsService.GetFirstAsync();
				if (settings == null || string.IsNullOrWhiteSpace(settings.ApiUrl))
				{
					return false;
				}
				// Only an orphan (no credential) may adopt.
				if (!string.IsNullOrWhiteSpace(ShareLibrary.Helper.DeviceSecret))
				{
					return false;
				}

				var deviceId = await stationSettingsService.GetDeviceIdNumber();
				// Unlike redemption, a non-GUID device id stops adoption instead of sending
				// Guid.Empty.
				if (!Guid.TryParse(deviceId, out var parsedDeviceId))
				{
					return false;
				}

				using var client = CreateClient();
				var request = new AdoptDeviceDTO
				{
					DeviceId = parsedDeviceId,
					DeviceName = settings.Name,
					Platform = $"{DeviceInfo.Current.Platform} {DeviceInfo.Current.VersionString}",
					AppVersion = "1.0.2431.386+260828.0626"
				};

				var content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
				var url = ShareLibrary.Helper.NormalizeUrl(settings.ApiUrl + "/api/DeviceEnrollment/AdoptAsync");
				var response = await client.PostAsync(url, content);
				var body = await response.Content.ReadAsStringAsync();
				var result = JsonSerializer.Deserialize<ApiResponseDTO<EnrollmentResultDTO>>(body, _options);

				if (result?.Result != true || result.Data == null)
				{
					PosLog.Info($"Enrollment: adopcion no aplicable. {result?.Message}");
					return false;
				}

				await StoreDeviceSecretAsync(result.Data.DeviceSecret);

				// A stored business code is never overwritten. EnrolledUtc is stamped only when
				// the code is first filled in.
				if (string.IsNullOrWhiteSpace(settings.BusinessCode) && !string.IsNullOrWhiteSpace(result.Data.BusinessCode))
				{
					settings.BusinessCode = result.Data.BusinessCode;
					settings.EnrolledUtc = DateTime.UtcNow;
					await stationSettingsService.SaveAsync(settings);
				}

				PosLog.Info("Enrollment: terminal adoptada automaticamente.");
				return true;
			}
			catch (Exception ex)
			{
				PosLog.Warn($"Enrollment: fallo la adopcion automatica. {ex.Message}");
				return false;
			}
		}

		private static EnrollmentOutcome Fail(string messageKey) => new EnrollmentOutcome
		{
			Success = false,
			Message = messageKey
		};

	}
}
