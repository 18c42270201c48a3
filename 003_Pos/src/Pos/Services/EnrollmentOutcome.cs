namespace Pos.Services
{
    /// <summary>
	/// Result of an enrollment (or recovery) attempt.
	///   Message carries a message key or, on an exception, the exception message.
	/// </summary>
	public class EnrollmentOutcome
	{
		public bool Success { get; set; }
		public string Message { get; set; }
		public string ApiUrl { get; set; }
		/// <summary>
		/// True when the new address differs, ignoring case, from the one stored before.
		/// </summary>
		public bool UrlChanged { get; set; }
	}

}
