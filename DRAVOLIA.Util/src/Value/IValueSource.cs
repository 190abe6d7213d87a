namespace DRAVOLIA.Util.Value {
	/// <summary>
	/// Any class that might provide a value
	/// </summary>
	public interface IValueSource<out T> {
		/// <summary>
		/// Covariant, so a source of a derived type can be used as a source of its base type.
		/// </summary>
		T Value { get; }
	}
}
