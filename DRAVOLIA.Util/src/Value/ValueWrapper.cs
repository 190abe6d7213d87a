/*
 * Mutable holder for one value, read and replaced through Value.
 */
namespace DRAVOLIA.Util.Value {
	public class ValueWrapper<T> {
		public T Value { get; set; }

		public ValueWrapper( T value) {
			this.Value = value;
		}
	}
}
