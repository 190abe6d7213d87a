using System;
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.Lifecycle {
    /// <summary>
    /// Ends the application on request, after the shutdown handlers have run.
    /// </summary>
    [Export]
    public class ApplicationKiller {
        public const int EXIT_CODE = 1;

        public void Kill() {
            LoggingUtils.Log(new LogEntry(Severity.Warning, LogSource.Application(), Messages.ApplicationShutdownExplicit));
            ApplicationLifecycle.OnShutdown();
            Environment.Exit(EXIT_CODE);
        }
    }
}
