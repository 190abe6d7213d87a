/*
 *  Phases must be properly ordered!
 */

namespace DRAVOLIA.ControlSystem.Core.Lifecycle {
    /// <summary>
    /// Members get 0 to 3 by position, so moving one changes its value.
    /// </summary>
    public enum StartupPhase {
        BeforeShellCreation,
        BeforeShellInitialization,
        AfterShellInitialization,
        AfterModulesLoaded
    }
}
