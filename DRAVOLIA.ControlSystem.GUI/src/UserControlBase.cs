/*
 * A UserControl base whose constructor calls the overridable DesignModeSetup only when the control
 * is created inside a designer.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace DRAVOLIA.ControlSystem.GUI
{
    public class UserControlBase : UserControl
    {
        public UserControlBase()
        {
            // This is a virtual call from the base constructor, so an override runs before the
            // derived class's own constructor body.
            HandleDesignMode();
        }

        public bool IsInDesignMode() => DesignerProperties.GetIsInDesignMode(this);

        void HandleDesignMode()
        {
            if (IsInDesignMode())
                DesignModeSetup();
        }

        protected virtual void DesignModeSetup() { }
    }
}
