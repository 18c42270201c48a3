using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using DBModel.DTO;
using ShareLibrary;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pos.Services
{
	
	/// <summary>
	/// Platform shell actions. Launch errors are swallowed, so callers get no failure signal.
	/// </summary>
	public class DeviceSystemService : IDeviceSystemService
	{
		private readonly IDalService dalService;
		private readonly JsonSerializerOptions _options;
        public DeviceSystemService(IDalService dalService)
		{
			this.dalService = dalService;
			_options = new JsonSerializerOptions{ PropertyNameCaseInsensitive = true };
        }

        public async Task<List<string>> GetInstalledPrinters()
		{
			return null;
		}

		/// <summary>
		/// Opens the calculator through a per-platform URI; on iOS and any other platform nothing
		/// happens.
		/// </summary>
		public async Task OpenCalculatorAsync()
		{
			try
			{
				if (DeviceInfo.Platform == DevicePlatform.WinUI)
				{
					await Launcher.OpenAsync(new Uri("calculator://"));
				}
				else if (DeviceInfo.Platform == DevicePlatform.Android)
				{
					await Launcher.OpenAsync(new Uri("intent://#Intent;action=android.intent.action.MAIN;category=android.intent.category.APP_CALCULATOR;end"));
				}
				else if (DeviceInfo.Platform == DevicePlatform.iOS)
				{
					// iOS doesn't have a public calculator app scheme
				}
				else if (DeviceInfo.Platform == DevicePlatform.MacCatalyst)
				{
					await Launcher.OpenAsync("calc://");
				}
			}
			catch (Exception)
			{
			}
		}

        /// <summary>
        /// Nothing happens when no handler accepts the URL, and exceptions such as a malformed URL
        /// are swallowed.
        /// </summary>
        public async Task OpenUrlAsync(string url)
		{
			try
			{
				// Check if the URL can be opened
				if (await Launcher.CanOpenAsync(url))
				{
					await Launcher.OpenAsync(url);
				}
			}
			catch (Exception)
			{
				
			}
		}
	}
}
