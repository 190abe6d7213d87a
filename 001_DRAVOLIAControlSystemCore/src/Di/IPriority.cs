using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Di {
    /// <summary>
    /// <para>Components exported with MEF allow to specify the order of the overriding.
    /// The higher the order is the higher the override priority is.</para>
    /// <para>If the component is exported simply as is without the IPriority interface
    /// it has the lowest priority, i.e. 0.</para>
    /// </summary>
    public interface IPriority {
        /// <summary>
        /// A negative value ranks below components without IPriority, because those count as 0.
        /// </summary>
        int Priority { get; }
    }
}
