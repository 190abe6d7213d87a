using System;

namespace DRAVOLIA.ControlSystem.Core.Di {
    /// <summary>
    /// Marks the parts that simulate the machine instead of driving it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SimulationAttribute : Attribute {
    }
}
