/*
 * Registers an attached Icon property of type object, owned by IconExtension, with static GetIcon
 * and SetIcon accessors so XAML can attach an icon to any element. Its default value is null.
 * AttachedProperties itself declares nothing.
 */
using System.Windows;
using DRAVOLIA.ControlSystem.GUI.Util;

namespace DRAVOLIA.ControlSystem.GUI.WPF
{
    public class IconExtension
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.RegisterAttached("Icon", typeof(object), typeof(IconExtension), new PropertyMetadata());

        public static object GetIcon(DependencyObject target)
        {
            return target.GetValue(IconProperty);
        }

        public static void SetIcon(DependencyObject target, object value)
        {
            target.SetValue(IconProperty, value);
        }
    }

    public class AttachedProperties {}
}
