/*
 * MEF's InheritedExport exports every implementer, which supplies an OnShutdown hook.
 */
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Lifecycle {

    [InheritedExport]
    public interface IOnShutdown {
        void OnShutdown();
    }

}
