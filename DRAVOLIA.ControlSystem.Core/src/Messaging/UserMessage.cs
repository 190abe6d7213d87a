/*
 * Holds a message for display to the user: severity and text, with optional detail, exception and
 * title, all set once in the constructor.
 */
using System;
using DRAVOLIA.ControlSystem.Core.Logging;

namespace DRAVOLIA.ControlSystem.Core.Messaging
{
	public class UserMessage
	{
		public Severity Severity { get; }
		public string Message { get; }
		public string Detail { get; }
		public Exception Exception { get; }

		public UserMessage(Severity severity, string message, string detail = null, Exception exception = null, string title = null)
		{
			Severity = severity;
			Message = message;
			Detail = detail;
			Exception = exception;
			Title = title;
		}

		public string Title { get; }
	}
}
