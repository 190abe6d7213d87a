/*
 * Value is cached only weakly: before first use or after collection, reading Value calls
 * refreshAction again and keeps the new result weakly.
 */
using System;

namespace DRAVOLIA.Util.Value {
	public class WeakLazyValueProvider<T> : ValueSource<T> where T : class {
		private readonly Func<T> refreshAction;
		private readonly WeakReference<T> reference = new WeakReference<T>(null);

		public WeakLazyValueProvider(Func<T> refreshAction) {
			this.refreshAction = refreshAction;
		}

		public override T Value {
			get {
				if ( !reference.TryGetTarget( out T value ) ) {
					// A null result is never kept, so refreshAction then runs on every read.
					value = refreshAction();
					reference.SetTarget( value );
				}
				return value;
			}
		}
	}
}
