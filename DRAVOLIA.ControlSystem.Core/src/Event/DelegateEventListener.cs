/*
 * Listener that forwards each event to a supplied delegate and registers itself with the
 * dispatcher through the base constructor.
 */
using System;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Event {
	public sealed class DelegateEventListener<TEvent> : EventListenerBase<TEvent> where TEvent : EventBase {
		/// <summary>
		/// Write-only, so callers can set the dispatch order from outside, which the base's
		/// protected setter does not allow.
		/// </summary>
		public new int Order {
			set => base.Order = value;
		}
		
		private readonly Action<TEvent> eventAction;
		private readonly Type caller;
		
		public DelegateEventListener(IEventDispatcher eventDispatcher, Action<TEvent> onEventAction) : base(eventDispatcher) {
			eventAction = onEventAction;
			// The caller type is kept only for ToString, whose output PrintListeners shows.
			caller = ReflectionUtils.GetCaller( 2 );
		}

		protected override void OnEventInternal(TEvent ev) {
			eventAction?.Invoke( ev );
		}
		
		public override string ToString() {
			return $"{nameof(DelegateEventListener<TEvent>)}<{typeof(TEvent).Name}> -> {caller.FullName}";
		}
	}
}
