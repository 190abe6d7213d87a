namespace DRAVOLIA.ControlSystem.Core.Logging {
    /// <summary>
    /// Listens for new log entries.
    /// </summary>
    public interface ILogListener {
        /// <summary>
        /// Receives entries one at a time, as each is logged.
        /// </summary>
        void NewLogEntry(LogEntry logEntry);
    }
}
