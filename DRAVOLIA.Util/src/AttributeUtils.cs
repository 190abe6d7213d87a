/*
 * Reflection lookups for attributes declared on a public property or on an assembly, with
 * inheritance turned off.
 */
using System;
using System.Reflection;

namespace DRAVOLIA.Util {
	public static class AttributeUtils {
		public static T[] GetPropertyAttributes<T>( Type sourceType, string propertyName ) where T : Attribute {
			var property = sourceType.GetProperty(propertyName);
			return (T[]) property.GetCustomAttributes(typeof(T), false);
		}

		public static T GetAssemblyAttribute<T>( Assembly assembly ) where T : Attribute {
			var attributes = assembly.GetCustomAttributes(typeof(T), false);
			// No matching attribute yields null; when several exist, only the first in the
			// returned array is used.
			if ( attributes.Length == 0 )
				return null;
			
			return attributes[0] as T;
		}
	}
}
