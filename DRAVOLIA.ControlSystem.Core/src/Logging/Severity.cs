/*
 * Log severities spaced five apart from Trace at 0 to Fatal at 30, so a higher number means a more
 * severe entry.
 */
namespace DRAVOLIA.ControlSystem.Core.Logging {
    /// <summary>
    /// Log entry severity.
    /// </summary>
    public enum Severity {
        Trace = 0,
        Debug = 5,
        UserTrace = 10,
        Info = 15,
        Warning = 20,
        Error = 25,
        Fatal = 30
    }
}
