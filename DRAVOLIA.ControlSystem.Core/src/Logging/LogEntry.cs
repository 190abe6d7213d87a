using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using DRAVOLIA.ControlSystem.Core.Authorization;

namespace DRAVOLIA.ControlSystem.Core.Logging {
    /// <summary>
    /// One entry of the log, stamped with the time it was made.
    /// </summary>
    public class LogEntry {
        public DateTime DateTime { get; } = DateTime.Now;
        public Severity Severity { get; set; }
        public LogSource Source { get; set; }
        public string Message { get; set; }
        public object Detail { get; set; }
        public Exception Exception { get; set; }
        public User User { get; private set; }
        public MethodBase CallerMethod { get; private set; }

        /// <summary>
        /// Callers write the message under this name.
        /// </summary>
        public string Description {
            get => Message;
            set => Message = value;
        }

        public LogEntry() { }

        public LogEntry(Severity Severity, LogSource Source, string Description, object Detail = null, Exception exception = null) {
            this.Severity = Severity;
            this.Source = Source;
            this.Description = Description;
            this.Detail = Detail;
            Exception = exception;
        }

        public void SetUser(User user) {
            User = user;
        }

        /// <summary>
        /// Level 1 is the method calling this one, 2 its caller, and so on.
        /// </summary>
        public void SetCallerMethod(int level) {
            CallerMethod = new StackFrame(level).GetMethod();
        }

        /// <summary>
        /// Makes Detail a dictionary, if it is not one yet, and puts the value under the key.
        /// </summary>
        public LogEntry AddToDictionaryDetail(string key, object value) {
            var dictionary = Detail as IDictionary<string, object> ?? new Dictionary<string, object>();
            dictionary[key] = value;
            Detail = dictionary;
            return this;
        }

        public override string ToString() {
            var caller = CallerMethod == null ? "" : $" {CallerMethod.DeclaringType?.FullName}.{CallerMethod.Name}";
            var detail = Detail is IDictionary<string, object> dictionary ? string.Join(", ", dictionary) : Detail;
            return $"{DateTime:O} {Severity} [{Source}] {User?.Login}{caller}: {Message} {detail}{(Exception == null ? "" : Environment.NewLine + Exception)}";
        }
    }
}
