/*
 * Lazily yields the start value and then each value from the next-value function while the
 * continue test holds; each enumeration restarts from the start.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRAVOLIA.Util {
	public class DelegateEnumerator<T> : IEnumerable<T> {
		private readonly T startObj;
		private readonly Func<T, T> getNextObject;
		private readonly Func<T, bool> shouldContinue;

		public DelegateEnumerator(T startObj, Func<T, T> getNextObject, Func<T, bool> shouldContinue = null) {
			this.startObj = startObj;
			this.getNextObject = getNextObject;
			// The default test stops at null, which never happens for non-nullable value types.
			this.shouldContinue = shouldContinue ?? (obj => obj != null);
		}

		public IEnumerator<T> GetEnumerator() {
			var currObj = startObj;
			while ( shouldContinue( currObj ) ) {
				yield return currObj;
				currObj = getNextObject( currObj );
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
