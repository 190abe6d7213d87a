/*
 * Machine modes: Idle, which is value 0 and the default, Manual, or CncProgram.
 */
namespace DRAVOLIA.ControlSystem.Core.Machine {
    public enum MachineState {
        Idle,
        Manual,
        CncProgram,
    }
}
