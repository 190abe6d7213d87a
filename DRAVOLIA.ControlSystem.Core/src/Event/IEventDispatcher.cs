/*
 * Adds and removes listeners for one EventBase-derived event type, and dispatches an event of that
 * type to those listeners.
 */
namespace DRAVOLIA.ControlSystem.Core.Event {

    public interface IEventDispatcher {
        void AddListener<TEvent>(IEventListener<TEvent> listenerBase)
            where TEvent : EventBase;

        void RemoveListener<TEvent>(IEventListener<TEvent> listenerBase)
            where TEvent : EventBase;

        void DispatchEvent<TEvent>(TEvent ev)
            where TEvent : EventBase;
    }

}
