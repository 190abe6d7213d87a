/*
 * Event carrying the start configuration that is now current, fired when a new one is selected and
 * when the current one is edited.
 */
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Machine.StartConfig
{
	public class CurrentStartConfigurationChangedEvent : EventBase
	{
		public StartConfiguration CurrentConfiguration { get; }

		public CurrentStartConfigurationChangedEvent(StartConfiguration startConfiguration)
		{
			CurrentConfiguration = startConfiguration;
		}
	}
}
