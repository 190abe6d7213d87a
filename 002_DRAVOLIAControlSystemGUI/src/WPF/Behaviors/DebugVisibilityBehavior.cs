using System.Windows;
using System.Windows.Interactivity;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.WPF.Behaviors
{
    public class DebugVisibilityBehavior : Behavior<UIElement>
    {
        readonly Visibility visibility = Visibility.Collapsed;

        /// <summary>
        /// The constructor replaces the field default, so an attached element is always made
        /// Visible.
        /// </summary>
        public DebugVisibilityBehavior()
        {
            visibility = Visibility.Visible;
        }

        protected override void OnAttached()
        {
            AssociatedObject.Visibility = visibility;
        }
    }
}
