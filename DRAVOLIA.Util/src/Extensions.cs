/*
 * Null-tolerant event raising, plus conditional callbacks that return their input so calls can be
 * chained.
 */
using System;

namespace DRAVOLIA.Util {
	public static class Extensions {
		public static void InvokeSafe(this EventHandler handler, object sender, EventArgs e = null) {
			// A missing argument becomes EventArgs.Empty, so handlers never receive null here.
			if ( e == null )
				e = EventArgs.Empty;
			if ( handler == null )
				return;
			handler.Invoke( sender, e );
		}

		public static void InvokeSafe<T>(this EventHandler<T> handler, object sender, T e) {
			if ( handler == null )
				return;
			handler.Invoke( sender, e );
		}

		/// <summary>
		/// Runs action only when obj is null and returns obj unchanged, e.g.
		/// x.IfNull(log).IfNotNull(use).
		/// </summary>
		public static T IfNull<T>( this T obj, Action action ) where T : class {
			if ( obj == null )
				action();
			return obj;
		}

		public static T IfNotNull<T>( this T obj, Action<T> action ) where T : class {
			if ( obj != null )
				action( obj );
			return obj;
		}

		public static bool IfTrue(this bool b, Action action) {
			if ( b )
				action();
			return b;
		}

		public static bool IfFalse( this bool b, Action action ) {
			if ( !b )
				action();
			return b;
		}
	}
}
