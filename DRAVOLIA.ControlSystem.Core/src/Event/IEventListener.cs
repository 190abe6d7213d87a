using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Event {

    /// <summary>
    /// Listener interface for exported listeners via MEF.
    /// </summary>
    public interface IEventListener<in TEvent> where TEvent : EventBase {
        /// <summary>
        /// Contravariant: a listener for a base event also accepts derived events.
        /// </summary>
        void OnEvent(TEvent obj);

        int Order { get; }
    }

}
