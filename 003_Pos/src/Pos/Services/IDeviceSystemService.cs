using DBModel.DAO;
using System.Collections.Generic;

namespace Pos.Services
{
    public interface IDeviceSystemService
    {
        Task<List<string>> GetInstalledPrinters();

        /// <summary>
        /// اوركسترا فتح الحاسبة حسب المنصة.
        /// </summary>
        Task OpenCalculatorAsync();

		/// <summary>
		/// Opens the URL only when a handler accepts it; errors are not raised to the caller.
		/// </summary>
		Task OpenUrlAsync(string url);
	}
}
