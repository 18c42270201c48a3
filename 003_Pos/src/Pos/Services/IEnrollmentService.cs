using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace Pos.Services
{
	/// <summary>
	/// Enrolls this POS terminal against the central activation service, and recovers the address of a
	/// business whose API server has moved.
	/// </summary>
    public interface IEnrollmentService
    {
        /// <summary>
        /// Accepts a raw activation code or a QR payload. Lookup and redemption failures come back
        /// in the outcome rather than being thrown.
        /// </summary>
        Task<EnrollmentOutcome> EnrollAsync(string codeOrQr);

		/// <summary>
		/// Re-resolves the API address of the business this POS is enrolled to, so a moved API server
		/// does not strand the workstation.
		/// </summary>
		Task<EnrollmentOutcome> TryRecoverUrlAsync();

		/// <summary>
		/// Auto-adopt orphan: a terminal that already holds an API address but no device secret.
		/// It registers itself by its stable device id. No-op when a device secret is already stored
		/// or when no API address is stored.
		/// </summary>
		Task<bool> TryAdoptAsync();
    }
}
