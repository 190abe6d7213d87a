// Stand-in for MahApps.Metro.IconPacks' PackIconFontAwesome: the one icon the views use is drawn
// as a text glyph, on a transparent background so that the whole icon takes mouse clicks.
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/iconpacks", "MahApps.Metro.IconPacks")]

namespace MahApps.Metro.IconPacks
{
    public class PackIconFontAwesome : TextBlock
    {
        public PackIconFontAwesome()
        {
            Text = "\u2716";
            Background = Brushes.Transparent;
        }
    }
}
