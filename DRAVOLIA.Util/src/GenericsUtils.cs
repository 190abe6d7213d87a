/*
 * Tests whether a generic type's open definition is assignable from ofType; non-generic types give
 * false.
 */
using System;

namespace DRAVOLIA.Util {
	public static class GenericsUtils {
		public static bool IsGenericSubtypeOf(this Type type, Type ofType) {
			return type.IsGenericType && type.GetGenericTypeDefinition().IsAssignableFrom( ofType );
		}
	}
}
