using DRAVOLIA.ControlSystem.Core.Messaging;

namespace DRAVOLIA.ControlSystem.Core.Logging {
    /// <summary>
    /// Logs through the container's ILogger. The Safe variants drop the entry while no container
    /// exists, for use early in startup.
    /// </summary>
    public static class LoggingUtils {
        public static void Log(LogEntry entry) {
            ContainerService.Container.GetExportedValue<ILogger>().Log(entry);
        }

        public static void LogSafe(LogEntry entry) {
            if (ContainerService.Initialized)
                Log(entry);
        }

        /// <summary>
        /// Logs the entry and shows it to the user.
        /// </summary>
        public static void LogAndDisplay(LogEntry entry) {
            Log(entry);
            MessagingUtils.ShowLogMessage(entry);
        }

        public static void LogAndDisplaySafe(LogEntry entry) {
            LogSafe(entry);
            MessagingUtils.ShowLogMessageSafe(entry);
        }
    }
}
