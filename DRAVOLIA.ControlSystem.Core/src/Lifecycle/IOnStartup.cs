/*
 * MEF's InheritedExport exports every implementer, which lists its StartupPhases and handles each
 * phase it is given in OnStartup.
 */
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Lifecycle {

    [InheritedExport]
    public interface IOnStartup {
        void OnStartup(StartupPhase phase);

        StartupPhase[] StartupPhases { get; }
    }

}
