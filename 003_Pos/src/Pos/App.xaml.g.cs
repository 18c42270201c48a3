// What MAUI's XAML compiler makes from App.xaml (x:Class="Pos.App"): App.xaml holds only an empty ResourceDictionary,
// so there is nothing to load.
namespace Pos
{
    public partial class App
    {
        private void InitializeComponent()
        {
        }
    }
}
