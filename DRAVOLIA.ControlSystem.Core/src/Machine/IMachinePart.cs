namespace DRAVOLIA.ControlSystem.Core.Machine {
    /// <summary>
    /// Marks a service that drives a part of the machine.
    /// </summary>
    public interface IMachinePart {
    }
}
