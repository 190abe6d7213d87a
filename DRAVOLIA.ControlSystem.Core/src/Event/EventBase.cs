/*
 * Root type that every event, and every listener's type parameter, must derive from.
 */
namespace DRAVOLIA.ControlSystem.Core.Event {
	public class EventBase {
		
	}
}
