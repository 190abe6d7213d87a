namespace DRAVOLIA.ControlSystem.Core.Logging {
    /// <summary>
    /// Logger interface defines single method to log new entry.
    /// </summary>
    public interface ILogger {
        /// <summary>
        /// There is a single entry point; severity is not a separate argument.
        /// </summary>
        void Log(LogEntry entry);
    }
}
