/*
 * Forwards Prism's log calls to the application's ILogger and maps Prism categories onto
 * severities. Entries logged before the container is initialized are buffered; when the first
 * entry arrives afterwards, the buffer is replayed in order and the logger is cached.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Prism.Logging;
using DRAVOLIA.ControlSystem.Core.Logging;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
	class PrismLoggerAdapter : ILoggerFacade
	{
		private ILogger logger;
		private List<LogEntry> nonLogged = new List<LogEntry>();

		public void Log(string message, Category category, Priority priority)
		{
			LogEntry entry = new LogEntry(CategoryToSeverity(category), LogSource.Prism(), message);
			entry.SetCallerMethod(2);
			Log(entry);
		}
		private void Log(LogEntry entry)
		{
			if (ContainerService.Initialized)
				LoggerLog(entry);
			else
				FallbackLog(entry);
		}

		private void LoggerLog(LogEntry entry)
		{
			if (logger == null)
			{
				logger = ContainerService.Container.GetExportedValue<ILogger>();
				nonLogged.ForEach(logger.Log);
				nonLogged = null;
			}

			logger.Log(entry);
		}

		private void FallbackLog(LogEntry entry)
		{
			nonLogged.Add(entry);
		}

		private static Severity CategoryToSeverity(Category category)
		{
			switch (category)
			{
				case Category.Debug:
					return Severity.Debug;
				case Category.Info:
					return Severity.Info;
				case Category.Warn:
					return Severity.Warning;
				case Category.Exception:
					return Severity.Error;
				default:
					// Unknown categories fail an assertion in debug builds and are logged as Info.
					Debug.Fail("Unknown category " + category);
					return Severity.Info;
			}
		}
	}
}
