// Stand-in for MahApps.Metro's MetroWindow: a plain WPF window; the application's implicit style
// (App.xaml) gives it its look.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
