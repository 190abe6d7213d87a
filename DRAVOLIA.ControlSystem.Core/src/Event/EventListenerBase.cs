/*
 * Base listener that registers itself with the dispatcher on construction and unregisters on
 * Dispose. The dispatcher holds it only weakly, so the owner must keep a reference, or the
 * listener stops receiving events once it is collected.
 */
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Event {
	public abstract class EventListenerBase<TEvent> : DisposableBase, IEventListener<TEvent> where TEvent : EventBase {
		/// <summary>
		/// Lower values are called first; listeners that never set it share 0.
		/// </summary>
		public virtual int Order { get; protected set; } = 0;
		private readonly IEventDispatcher eventDispatcher;

		protected abstract void OnEventInternal( TEvent ev );

		protected EventListenerBase( IEventDispatcher eventDispatcher ) {
			this.eventDispatcher = eventDispatcher;
			eventDispatcher.AddListener<TEvent>( this );
		}

		public void OnEvent(TEvent ev) {
			OnEventInternal( ev );
		}

		protected override void Dispose(bool disposing) {
			if ( !disposing ) return;
			eventDispatcher?.RemoveListener<TEvent>( this );
		}
	}
}
