using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Logging {
    /// <summary>
    /// Keeps every entry logged while the application runs, for the log view.
    /// </summary>
    [Export]
    [Export(typeof(ILogListener))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Log : ILogListener {
        public ObservableCollection<LogEntry> Entries { get; } = new ObservableCollection<LogEntry>();

        public void NewLogEntry(LogEntry logEntry) {
            Entries.Add(logEntry);
        }
    }
}
