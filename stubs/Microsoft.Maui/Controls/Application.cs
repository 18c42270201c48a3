// Stand-in for Microsoft.Maui.Controls.Application (Microsoft.Maui.Controls). The program that hosts the app drives
// the lifecycle through SendStart/SendSleep (MAUI's own host does the same through internal methods of those names;
// a web host never resumes) and sets QuitHandler to stop itself; Quit() calls it (nothing happens while none is set).
namespace Microsoft.Maui.Controls;

public class Application
{
    public Application()
    {
        Current = this;
    }

    public static Application? Current { get; private set; }

    public static Action? QuitHandler { get; set; }

    public Page? MainPage { get; set; }

    protected virtual void OnStart() { }

    protected virtual void OnResume() { }

    protected virtual void OnSleep() { }

    public void SendStart() => OnStart();

    public void SendSleep() => OnSleep();

    public void Quit() => QuitHandler?.Invoke();
}
