/*
 * Abstract value provider that converts implicitly to its current value.
 */
using JetBrains.Annotations;

namespace DRAVOLIA.Util.Value {
	public abstract class ValueSource<T> : IValueSource<T> {
		public abstract T Value { get; }

		public static implicit operator T(ValueSource<T> s) => s.Value;
	}
}
