namespace Pos.Services
{
	/// <summary>
	/// Local device printer settings (Microsoft.Maui.Storage.Preferences on MAUI).
	/// </summary>
	public class LocalPrinterService : ILocalPrinterService
	{
		private const string Key = "local_receipt_printer_id";

		public Guid? GetReceiptPrinterId()
		{
			try
			{
				var s = Microsoft.Maui.Storage.Preferences.Get(Key, string.Empty);
				// A missing, unparsable or Guid.Empty value all read as null, so Guid.Empty is
				// never returned.
				return string.IsNullOrWhiteSpace(s) || !Guid.TryParse(s, out var g) || g == Guid.Empty
					? (Guid?)null
					: g;
			}
			catch
			{
				return null;
			}
		}

		public void SetReceiptPrinterId(Guid? printerId)
		{
			// Null or Guid.Empty removes the key instead of storing it. Unlike reading, writing
			// does not catch storage errors.
			if (printerId == null || printerId == Guid.Empty)
			{
				Clear();
				return;
			}
			Microsoft.Maui.Storage.Preferences.Set(Key, printerId.Value.ToString());
		}

		public void Clear() => Microsoft.Maui.Storage.Preferences.Remove(Key);
	}
}
