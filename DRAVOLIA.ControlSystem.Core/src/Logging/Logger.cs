using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;

namespace DRAVOLIA.ControlSystem.Core.Logging {
    /// <summary>
    /// Raises NewLogEntry for each entry, so subscribers can complete it, then hands it to every
    /// ILogListener export and appends it to the day's file in the Logs folder.
    /// </summary>
    [Export]
    [Export(typeof(ILogger))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Logger : ILogger {
        public event Action<LogEntry> NewLogEntry;

        [ImportMany(AllowRecomposition = true)]
        private IEnumerable<Lazy<ILogListener>> listeners = new List<Lazy<ILogListener>>();

        public void Log(LogEntry entry) {
            lock (this) {
                NewLogEntry?.Invoke(entry);
                foreach (var listener in listeners)
                    listener.Value.NewLogEntry(entry);
                var logDirectory = Directory.CreateDirectory(Path.Combine(ImportantDirectories.ApplicationDirectory, ImportantDirectories.LOG_DIR));
                File.AppendAllText(Path.Combine(logDirectory.FullName, $"{entry.DateTime:yyyy-MM-dd}.log"), entry + Environment.NewLine);
            }
        }
    }
}
