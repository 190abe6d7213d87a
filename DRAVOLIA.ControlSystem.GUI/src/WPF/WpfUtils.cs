/*
 * Helpers for WPF element trees. The two extension methods walk up the logical or the visual tree
 * through TreeUtils, passing the matching GetParent. RemoveElementFromItsParent detaches an
 * element from its logical parent by testing Panel, Decorator, ContentPresenter and ContentControl
 * and clearing the matching slot. A parent of any other kind is left untouched.
 */
using System.Windows;
using System.Windows.Media;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.WPF
{
    public static class WpfUtils
    {
        public static T FindParentControlInLogicalTree<T>(this DependencyObject current) where T : DependencyObject
        {
            return TreeUtils.FindParentWithTypeInTree<T, DependencyObject>(current, LogicalTreeHelper.GetParent);
        }

        public static T FindParentControlInVisualTree<T>(this DependencyObject current) where T : DependencyObject
        {
            return TreeUtils.FindParentWithTypeInTree<T, DependencyObject>(current, VisualTreeHelper.GetParent);
        }

        public static void RemoveElementFromItsParent(FrameworkElement el)
        {
            // An element without a parent needs no detaching.
            if (el.Parent == null)
                return;

            var panel = el.Parent as System.Windows.Controls.Panel;
            if(panel != null)
            {
                panel.Children.Remove(el);
                return;
            }
            var decorator = el.Parent as System.Windows.Controls.Decorator;
            if(decorator != null)
            {
                // A Decorator holds one child, which must be this element, so clearing Child
                // detaches it.
                decorator.Child = null;
                return;
            }
            var contentPresenter = el.Parent as System.Windows.Controls.ContentPresenter;
            if(contentPresenter != null)
            {
                // Setting Content to null drops the presenter's whole content, which is this
                // element.
                contentPresenter.Content = null;
                return;
            }
            var contentControl = el.Parent as System.Windows.Controls.ContentControl;
            if(contentControl != null)
                contentControl.Content = null;
        }
    }
}
