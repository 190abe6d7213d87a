/*
 *  Phases must be properly ordered!
 */

namespace DRAVOLIA.ControlSystem.Core.Lifecycle {
    /// <summary>
    /// Members get 0 to 4 by position, so moving one changes its value.
    /// </summary>
    public enum StartupPhase {
        Init,
        BeforeShellCreation,
        BeforeShellInitialization,
        AfterShellInitialization,
        AfterModulesLoaded
    }
}
