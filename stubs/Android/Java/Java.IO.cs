// Stands in for Java.IO.File of .NET for Android (Mono.Android): a path name.
namespace Java.IO;

public class File : Java.Lang.Object
{
    public File(string pathname)
    {
        Path = pathname;
    }

    public string Path { get; }
}
