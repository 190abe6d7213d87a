/*
 * Control modes: Nothing, which is value 0 and the default, or ManualMovement.
 */
namespace DRAVOLIA.ControlSystem.Core.SharedMemory {
    public enum Control {
        Nothing,
        ManualMovement,
    }
}
