using System.Windows;
using System.Windows.Interactivity;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.WPF.Behaviors
{
    public class DebugVisibilityBehavior : Behavior<UIElement>
    {
        readonly Visibility visibility = Visibility.Collapsed;

        /// <summary>
        /// In debug builds the constructor replaces the field default, so an attached element is
        /// made Visible there and Collapsed in release builds.
        /// </summary>
        public DebugVisibilityBehavior()
        {
#if DEBUG
            visibility = Visibility.Visible;
#endif
        }

        protected override void OnAttached()
        {
            AssociatedObject.Visibility = visibility;
        }
    }
}
