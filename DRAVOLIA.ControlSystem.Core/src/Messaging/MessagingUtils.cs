/*
 * Provides static shortcuts for showing user messages through the IMessaging service, which is
 * resolved from the service locator on first use and then cached. A log entry is turned into a
 * message that keeps its severity, text, detail as a string, and exception.
 */
using CommonServiceLocator;
using DRAVOLIA.ControlSystem.Core.Logging;

namespace DRAVOLIA.ControlSystem.Core.Messaging
{
	public static class MessagingUtils
	{
		private static IMessaging messagingInstance;

		private static IMessaging Messaging => messagingInstance ?? (messagingInstance = ServiceLocator.Current.GetInstance<IMessaging>());

		public static void ShowMessageSimple(string message)
		{
			ShowMessage(new UserMessage(Severity.Info, message));
		}

		public static void ShowMessage(UserMessage message)
		{
			Messaging.ShowMessage(message);
		}

		public static void ShowLogMessage(LogEntry entry)
		{
			ShowMessage(new UserMessage(entry.Severity, entry.Message, entry.Detail?.ToString(), entry.Exception));
		}

		public static void ShowMessageSafe(UserMessage message)
		{
			// The Safe variants do nothing until a locator provider is set, so nothing is resolved
			// before then.
			if (ServiceLocator.IsLocationProviderSet)
				ShowMessage(message);
		}

		public static void ShowLogMessageSafe(LogEntry entry)
		{
			if (ServiceLocator.IsLocationProviderSet)
				ShowLogMessage(entry);
		}
	}
}
