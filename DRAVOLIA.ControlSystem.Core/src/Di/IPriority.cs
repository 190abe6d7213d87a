using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Di {
    /// <summary>
    /// <para>Components exported with MEF allow to specify the order of the overriding.
    /// The lower the order is the higher the override priority is.</para>
    /// <para>If the component is exported simply as is without the IPriority interface
    /// it has priority 0.</para>
    /// </summary>
    public interface IPriority {
        /// <summary>
        /// A negative value ranks above components without IPriority, because those count as 0.
        /// </summary>
        int Priority { get; }
    }
}
