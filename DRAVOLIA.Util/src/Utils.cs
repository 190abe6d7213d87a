/*
 * Extension that casts any object to TTarget and throws when the cast fails.
 */
namespace DRAVOLIA.Util {
	public static class Utils {
		public static TTarget Cast<TTarget>( this object obj ) {
			return (TTarget) obj;
		}
	}
}
