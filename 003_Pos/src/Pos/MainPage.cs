using Microsoft.Maui.Controls;

namespace Pos
{
    /// <summary>
    /// The app's window page (in MAUI the page holding the BlazorWebView). Here the web host renders the components
    /// (Components/App.razor), so the page carries nothing.
    /// </summary>
    public class MainPage : ContentPage
    {
    }
}
