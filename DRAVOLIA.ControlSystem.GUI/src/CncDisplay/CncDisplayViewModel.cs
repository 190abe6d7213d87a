/*
 * Holds the pointer location and pointer visibility, both read and written through the
 * NotifyStorage base's Get and Set helpers.
 */
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.Geometry;
using System.Windows;

namespace DRAVOLIA.ControlSystem.GUI.CncDisplay
{
    public class CncDisplayViewModel : NotifyStorage
    {
        public Vector2 PointerLoc { get => Get<Vector2>();  set => Set(value); }

        public Visibility PointerVisibility { get => Get<Visibility>();  set => Set(value); }
    }
}
