using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Modularity {
    
    /// <summary>
    /// Unlike IOnStartup and IOnShutdown, this interface carries no InheritedExport attribute.
    /// </summary>
    public interface IViewExport {
        /// <summary>
        /// View name to be displayed in the view's tab
        /// </summary>
        string ViewName { get; }

        /// <summary>
        /// Name of the region in which the view will be displayed
        /// </summary>
        string RegionName { get; }
    }

}
