/*
 * Creates MetroWindows that carry optional content and the application-resource style keyed by the
 * MetroWindow type, and exposes one shared Instance.
 */
using System.Windows;
using MahApps.Metro.Controls;

namespace DRAVOLIA.ControlSystem.GUI.WPF
{
    public class WindowFactory
    {
        public static WindowFactory Instance { get; } = new WindowFactory();

        public Window CreateWindow(object content = null)
        {
            return new MetroWindow()
            {
                Style = (Style)Application.Current.Resources[typeof(MetroWindow)],
                Content = content
            };
        }
    }
}
