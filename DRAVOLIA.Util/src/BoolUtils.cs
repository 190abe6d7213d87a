/*
 * Named constants for the boolean values true and false.
 */
namespace DRAVOLIA.Util {
	public class BoolUtils {
		public const bool TRUE = true;
		public const bool FALSE = false;
	}
}
