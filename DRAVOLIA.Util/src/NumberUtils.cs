/*
 * Checks that a sequence is strictly increasing: 1, 2, 2 gives false because equal neighbours
 * fail, and empty or single-item sequences give true.
 */
using System.Collections;
using System.Collections.Generic;

namespace DRAVOLIA.Util {
	public static class NumberUtils {
		public static bool IsIncreasing<T>( this IEnumerable<T> numbers ) where T : System.IComparable<T> {
			System.IComparable<T> lastNumber = null;
			foreach ( var n in numbers ) {
				if( lastNumber == null ) {
					lastNumber = n;
				}
				else {
					if( lastNumber.CompareTo( n ) >= 0 )
						return false;
					lastNumber = n;
				}
			}
			return true;
		}
	}
}
