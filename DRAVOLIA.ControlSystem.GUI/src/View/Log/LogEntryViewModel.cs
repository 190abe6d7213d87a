/*
 * Read-only wrapper that exposes one LogEntry's fields to the log views and adds localized text
 * for its severity and source. Every property reads straight from the wrapped entry on each
 * access, so nothing is cached.
 */
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.GUI.Properties;
using System;

namespace DRAVOLIA.ControlSystem.GUI.View.Log
{
    /// <summary>
    /// ViewModel for log entry
    /// </summary>
    public class LogEntryViewModel
    {
        private readonly LogEntry logEntry;

        public DateTime DateTime
        {
            get
            {
                return logEntry.DateTime;
            }
        }

        public string SeverityLocalized
        {
            get
            {
                // The resource key is the severity's enum name; ResourceManager.GetString returns
                // null when no such resource exists.
                return Messages.ResourceManager.GetString(logEntry.Severity.ToString());
            }
        }

        public Severity Severity
        {
            get
            {
                return logEntry.Severity;
            }
        }

        public string Message
        {
            get
            {
                return logEntry.Message;
            }
        }

        public object Detail
        {
            get
            {
                return logEntry.Detail;
            }
        }

        public string UserLogin
        {
            get
            {
                // Null when the entry has no user.
                return logEntry.User?.Login;
            }
        }

        public Exception Exception
        {
            get
            {
                return logEntry.Exception;
            }
        }

        public string Source
        {
            get
            {
                // The localized source name uses the resource key "LogSource" plus the source enum
                // name. When a main module is set, ": " and the module are appended, so a module
                // "Core" yields the localized name followed by ": Core".
                LogSource.SourceDefinition source = logEntry.Source.Source;
                string sourceLocalized = Messages.ResourceManager.GetString("LogSource" + source);
                string module = logEntry.Source.MainModule;
                if (module != null)
                {
                    sourceLocalized += ": " + module;
                }
                return sourceLocalized;
            }
        }

        public LogEntryViewModel(LogEntry entry)
        {
            logEntry = entry;
        }
    }
}
