/*
 * Shared MEF event bus that maps each event type to a list of weak references to its listeners, so
 * registration alone never keeps a listener alive. Dispatch gathers the live listeners for the
 * event's type and for the types from GetTypeChain, sorts them by Order and calls OnEvent on each.
 * Every public method holds a lock on the listener map, so dispatches are serialized and handlers
 * run inside that lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Event {
	using ListenerContainer = IList<WeakReference<object>>;

	[Export(typeof(IEventDispatcher))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class EventDispatcher : IEventDispatcher {
		/// <summary>
		/// Entries are never removed from these lists; cleared or collected references stay in
		/// place and are skipped on read.
		/// </summary>
		private readonly Dictionary<Type, ListenerContainer> listeners = new Dictionary<Type, ListenerContainer>();
		
		private ListenerContainer GetListenerContainer( Type eventType ) {
			return listeners.PutIfAbsent( eventType, new List<WeakReference<object>>() );
		}

		/// <summary>
		/// Copies the live targets into a fresh list, so handlers that add listeners during
		/// dispatch do not change the list being iterated.
		/// </summary>
		private IList<object> GetListenersForEventTypeStrong( Type eventType ) {
			ListenerContainer container = GetListenerContainer( eventType );
			IList<object> listenersStrong = new List<object>( container.Count );
			foreach ( WeakReference<object> listenerRef in container ) {
				if ( listenerRef.TryGetTarget( out object listenerStrong ) )
					listenersStrong.Add( listenerStrong );
			}
			return listenersStrong;
		}

		private IList<object> GetListenersForEventTypeInheriting( Type eventType ) {
			List<object> listenersStrong = new List<object>( 64 );
			eventType.GetTypeChain().ForEach( t => listenersStrong.AddRange( GetListenersForEventTypeStrong( t ) ) );
			return listenersStrong;
		}

		public void AddListener<TEvent>( IEventListener<TEvent> listenerBase) where TEvent : EventBase {
			lock ( listeners ) {
				GetListenerContainer( typeof( TEvent ) ).Add( new WeakReference<object>( listenerBase ) );
			}
		}


		public void RemoveListener<TEvent>( IEventListener<TEvent> listenerBase) where TEvent : EventBase {
			lock ( listeners ) {
				ListenerContainer container = GetListenerContainer( typeof( TEvent ) );
				foreach ( WeakReference<object> listenerRef in container ) {
					if ( !listenerRef.TryGetTarget( out object listenerStrong ) )
						continue; // stale reference

					// Compares by reference; only the first matching entry is cleared.
					if ( listenerStrong != listenerBase )
						continue;

					// Clears the target rather than removing the entry, leaving a dead reference
					// that later reads skip.
					listenerRef.SetTarget( null );
					break;
				}
			}
		}

		public void DispatchEvent<TEvent>( TEvent ev ) where TEvent : EventBase {
			lock ( listeners ) {
				// The lock is reentrant on the same thread, so a handler may add, remove or
				// dispatch; another thread doing so waits until all handlers have returned.
				IList<object> listenersStrong = GetListenersForEventTypeInheriting( typeof( TEvent ) );
				// OrderBy is stable. E.g. listeners gathered with Orders 5, 0, 0 run as 0, 0, 5,
				// and the two zeros keep their gathered relative order.
				listenersStrong.Cast<IEventListener<TEvent>>().OrderBy( l => l.Order ).ForEach( l => l.OnEvent( ev ) );
			}
		}

		public void PrintListeners() {
			StringBuilder sb = new StringBuilder();
			// Over a copy of the keys, as gathering a type's listeners adds its base types.
			lock ( listeners )
			foreach ( Type t in listeners.Keys.ToList() ) {
				sb.Append( $"{t.FullName}:\n" );
				IList<object> typeListeners = GetListenersForEventTypeInheriting( t );
				foreach ( object listener in typeListeners ) {
					Type listenerType = listener.GetType();
					// Delegate listeners print their ToString, which names the creating type;
					// other listeners print their class name.
					if ( listenerType.IsGenericSubtypeOf( typeof(DelegateEventListener <>) ) ) {
						sb.Append($"\t{listener}\n"  );
					}
					else {
						sb.Append( $"\t{listener.GetType().FullName}\n" );
					}
				}
			}
			Console.WriteLine( sb.ToString() );
		}
	}
}
