using System;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Di {
    /// <summary>
    /// Marks the parts that simulate the machine instead of driving it. Without the --simulation
    /// argument they get priority int.MaxValue, which MyAggregateCatalog treats as unavailable;
    /// with it they get -1 and win over the parts that drive the machine, which count as 0.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SimulationAttribute : Attribute, IPriority {
        public int Priority { get; } = StartupArgsProcessor.Args.Simulation ? -1 : int.MaxValue;
    }
}
