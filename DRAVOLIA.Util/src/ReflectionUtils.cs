/*
 * Reads a public field or property by name, searching the runtime type and then each base type,
 * and finds the type of a method further up the call stack.
 */
using System;
using System.Reflection;

namespace DRAVOLIA.Util {
	public class ReflectionUtils {
		public static bool GetFieldValue(object obj, string fieldName, out object value) {
			var type = obj.GetType();
			do {
				var fi = type.GetField(fieldName);
				if ( fi != null ) {
					value = fi.GetValue(obj);
					return true;
				}
				type = type.BaseType;
			} while ( type != null );
			value = null;
			return false;
		}
		public static bool GetPropertyValue(object obj, string propertyName, out object value) {
			var type = obj.GetType();
			do {
				var pi = type.GetProperty(propertyName);
				if ( pi != null ) {
					value = pi.GetValue(obj);
					return true;
				}
				type = type.BaseType;
			} while ( type != null );
			value = null;
			return false;
		}

		public static bool GetFieldOrPropertyValue( object obj, string name, out object value ) {
			// Properties are tried first, so a name that matches both returns the property.
			if ( GetPropertyValue( obj, name, out value ) )
				return true;
			if ( GetFieldValue( obj, name, out value ) )
				return true;
			value = null;
			return false;
		}

		public static Type GetCaller( int level = 2 ) {
			// Frame 0 is GetCaller itself, so level 2 gives the type that declares the caller of
			// GetCaller's caller.
			var frame = new System.Diagnostics.StackFrame(level);
			var method = frame.GetMethod();
			return method.DeclaringType;
		}
	}
}
