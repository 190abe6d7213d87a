using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Properties;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Lifecycle {
    public static class ApplicationLifecycle {
        /// <summary>
        /// Called once the container exists, before the auto-created objects.
        /// </summary>
        public static void OnStartup() {
            LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), Messages.AplicationStart));
        }

        /// <summary>
        /// Runs the IOnShutdown exports; does nothing when the application ends before the
        /// container exists.
        /// </summary>
        public static void OnShutdown() {
            if (!ContainerService.Initialized)
                return;
            LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), Messages.ApplicationShutdown));
            ContainerService.Container.GetExportedValues<IOnShutdown>().ForEach(s => s.OnShutdown());
        }
    }
}
