// Stands in for Android.OS.ParcelFileDescriptor (and ParcelFileMode) of .NET for Android (Mono.Android):
// an open file handed to PdfRenderer.
namespace Android.OS;

public class ParcelFileDescriptor : Java.Lang.Object
{
    private ParcelFileDescriptor(FileStream stream)
    {
        Stream = stream;
    }

    internal FileStream Stream { get; }

    /// <summary>Opens the file; a missing file throws FileNotFoundException.</summary>
    public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
        => new(new FileStream(file.Path, FileMode.Open, FileAccess.Read, FileShare.Read));

    public void Close() => Stream.Dispose();

    protected override void Dispose(bool disposing)
    {
        if (disposing) Close();
    }
}

public enum ParcelFileMode
{
    ReadOnly = 268435456
}
