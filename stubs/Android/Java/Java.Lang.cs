// Stands in for Java.Lang.Object of .NET for Android (Mono.Android): the base of every bound Java type,
// disposable like the binding's peer object.
namespace Java.Lang;

public class Object : IDisposable
{
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Nothing to release here; in Mono.Android this frees the Java peer reference.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }
}
