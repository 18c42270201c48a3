/*
 * Holds the outcome of a print: success, or failure with an error message. It has factory methods
 * and an implicit bool conversion that treats a null result as failure.
 */
namespace Pos.Services;

public sealed class PrintResult
{
    public bool Success { get; init; }

    public string Error { get; init; }

    public static PrintResult Ok()
        => new PrintResult { Success = true };

    public static PrintResult Fail(string error)
        => new PrintResult { Success = false, Error = error };

    public static PrintResult From(bool success, string errorIfFalse)
        => success ? Ok() : Fail(errorIfFalse);

    public static implicit operator bool(PrintResult result)
        => result?.Success ?? false;

    public override string ToString()
        => Success ? "OK" : "FAIL: " + Error;
}
