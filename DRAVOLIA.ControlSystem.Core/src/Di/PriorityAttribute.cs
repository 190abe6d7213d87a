using System;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Di {
    /// <summary>
    /// Gives an export the "Priority" metadata that MyAggregateCatalog ranks exports by.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class PriorityAttribute : Attribute, IPriority {
        public int Priority { get; }

        public PriorityAttribute(int priority) {
            Priority = priority;
        }
    }
}
