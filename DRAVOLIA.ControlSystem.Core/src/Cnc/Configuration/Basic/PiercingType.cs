/*
 * Piercing modes: None, which is value 0 and the default, Static or Circular.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Configuration.Basic {
    public enum PiercingType {
        None,
        Static,
        Circular
    }
}
