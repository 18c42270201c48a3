// Stand-in for Microsoft.Maui.Controls.Page and ContentPage (Microsoft.Maui.Controls): what the app assigns to
// Application.MainPage. The web host renders the app's components itself, so a page carries nothing here.
namespace Microsoft.Maui.Controls;

public class Page
{
}

public class ContentPage : Page
{
}
