/*
 * Collapses the attached element when the permission check for RequiredPermissions fails, and
 * otherwise restores the visibility the element had when attached. A PermissionController does the
 * check and calls RecalculatePermissions whenever a permissions-changed event arrives, so the
 * element's visibility follows permission changes.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace DRAVOLIA.ControlSystem.GUI.WPF.Behaviors
{
    public class PermissionBasedVisibilityBehavior : Behavior<UIElement>
    {
        protected Visibility initialVisibility;

        public string RequiredPermissions
        {
            set
            {
                // The property is write-only; the string goes straight to the controller.
                permController.RequiredPermissions = value;
            }
        }
        readonly PermissionController permController = new PermissionController();

        public PermissionBasedVisibilityBehavior()
        {
            permController.PermissionsChanged = RecalculatePermissions;
        }

        protected override void OnAttached()
        {
            initialVisibility = AssociatedObject.Visibility;
            
            RecalculatePermissions();
        }

        protected void RecalculatePermissions()
        {
            if(!permController.HasPermissions())
                AssociatedObject.Visibility = Visibility.Collapsed;
            else
                AssociatedObject.Visibility = initialVisibility;
        }
    }
}
