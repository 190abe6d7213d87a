/*
 * Selector whose only code makes WPF look up a theme style keyed on InvisibleSelector for its
 * default look.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DRAVOLIA.ControlSystem.GUI.Controls
{
    public class InvisibleSelector : Selector
    {
        static InvisibleSelector()
        {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(InvisibleSelector), new FrameworkPropertyMetadata(typeof(InvisibleSelector)));
        }
    }
}
