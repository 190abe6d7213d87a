/*
 * SubArray copies up to length items from index and returns fewer past the array end; Initialize
 * calls the factory once per new slot.
 */
using System;
using System.Linq;

namespace DRAVOLIA.Util {
	public static class ArrayUtils {
		public static T[] SubArray<T>(this T[] array, int index, int length) {
			return array.Skip(index).Take(length).ToArray();
		}

		public static T[] Initialize<T>( int count, Func<T> factory ) {
			var array = new T[count];
			for ( int index = 0; index < count; index++ )
				array[index] = factory();
			return array;
		}
	}
}
