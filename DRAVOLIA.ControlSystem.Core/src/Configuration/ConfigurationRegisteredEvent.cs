/*
 * Event that carries a configuration section once it has been registered, so listeners reached
 * through the event system can read it.
 */
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Configuration {
	public class ConfigurationRegisteredEvent : EventBase {
		public ConfigurationSection Configuration { get; }

		public ConfigurationRegisteredEvent(ConfigurationSection configuration) {
			this.Configuration = configuration;
		}
	}
}
