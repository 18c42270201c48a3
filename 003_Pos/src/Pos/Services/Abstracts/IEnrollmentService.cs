namespace Pos.Services;

/// <summary>
/// Enrollment: turns an enrollment code (or QR content) into a saved API root
/// and switches the app into authenticated mode.
/// </summary>
public interface IEnrollmentService
{
    /// <summary>
    /// Resolves <paramref name="codeOrQr"/> and activates the device.
    /// </summary>
    Task<EnrollmentOutcome> EnrollAsync(string codeOrQr);

    /// <summary>
    /// Rebuilds the API root from cached data without a code.
    /// </summary>
    Task<EnrollmentOutcome> TryRecoverUrlAsync();

    /// <summary>
    /// Reports whether the device link is live.
    /// </summary>
    Task<bool> TryAdoptAsync();
}

public enum EnrollmentResultKind
{
    /// <summary>
    /// Success is the first member, so a default EnrollmentResultKind reads as Success.
    /// </summary>
    Success,

    /// <summary>No activation row for this exact device.</summary>
    NoMatch,
    /// <summary>Same Device ID exists but with another MAC.</summary>
    MacMismatch,
    /// <summary>Row exists but is not active.</summary>
    NotActive,

    /// <summary>
    /// NotFound, Offline and Error are outside IsActivationRequired, so server-side activation will
    /// not resolve them.
    /// </summary>
    NotFound,
    Offline,
    Error
}

/// <summary>
/// CustomerId stays 0 and ApiBaseUrl stays null unless the producer sets them, so check IsSuccess
/// before relying on them.
/// </summary>
public sealed record EnrollmentOutcome(
    EnrollmentResultKind Kind,
    string Message,
    int CustomerId = 0,
    string? ApiBaseUrl = null)
{
    public bool IsSuccess => Kind == EnrollmentResultKind.Success;
    /// <summary>True when the user can fix this on the server side.</summary>
    public bool IsActivationRequired =>
        Kind is EnrollmentResultKind.NoMatch or EnrollmentResultKind.MacMismatch or EnrollmentResultKind.NotActive;
}
