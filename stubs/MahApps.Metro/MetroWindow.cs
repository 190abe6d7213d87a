// Stand-in for MahApps.Metro's MetroWindow: a plain WPF window; the application's style keyed by
// MetroWindow (App.xaml) gives it, and the windows derived from it, its look.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        /// <summary>
        /// An implicit style reaches only its exact type, so derived windows take it by key.
        /// </summary>
        public MetroWindow()
        {
            SetResourceReference(StyleProperty, typeof(MetroWindow));
        }
    }
}
