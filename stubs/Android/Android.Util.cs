// Stands in for Android.Util.Log of .NET for Android (Mono.Android): logcat lines go to the console's error stream.
namespace Android.Util;

public static class Log
{
    /// <summary>Writes "W/tag: msg" and returns the number of characters written, as logcat returns bytes.</summary>
    public static int Warn(string tag, string msg)
    {
        var line = $"W/{tag}: {msg}";
        Console.Error.WriteLine(line);
        return line.Length;
    }
}
