using ShareLibrary;

namespace HardwareShared;

/// <summary>
/// PDF download and temp-file helper.
/// </summary>
public static class PdfDownloader
{
    /// <summary>
    /// Downloads <paramref name="url"/> to a temp .pdf. null/empty url → null,
    /// no HTTP call. Throws on network/HTTP error (caller decides to fall back).
    /// </summary>
    public static async Task<string> DownloadAsync(string url)
    {
        if (string.IsNullOrWhiteSpace(url)) return null;
        // GetByteArrayAsync throws on a non-success status, with a 60 s limit per call.
        using var http = new HttpClient(Helper.CreateHttpClientHandler())
        { Timeout = TimeSpan.FromSeconds(60) };
        var bytes = await http.GetByteArrayAsync(url);
        // An empty body gives null, the same as an empty url.
        if (bytes is null || bytes.Length == 0) return null;
        var dir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "TempPrint_HardwareHub");
        Directory.CreateDirectory(dir);
        return await WriteTempAsync(bytes);
    }

    /// <summary>Writes <paramref name="bytes"/> to a unique temp .pdf; returns its path.</summary>
    public static async Task<string> WriteTempAsync(byte[] bytes)
    {
        if (bytes is null || bytes.Length == 0) return null;
        var dir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "TempPrint_HardwareHub");
        Directory.CreateDirectory(dir);

        // The GUID name keeps concurrent downloads from overwriting each other. This class never
        // deletes the file.
        var path = Path.Combine(dir, $"{Guid.NewGuid():N}.pdf");
        await File.WriteAllBytesAsync(path, bytes);
        return path;
    }
}
