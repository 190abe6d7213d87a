/*
 * Dictionary extensions for add-if-missing and for lookups that return a fallback instead of
 * throwing on a missing key.
 */
using System.Collections.Generic;

namespace DRAVOLIA.Util {
	public static class DictionaryUtils {
		public static TVal PutIfAbsent<TKey, TVal>( this IDictionary<TKey, TVal> dictionary, TKey key, TVal value ) {
			// An existing entry wins: its value is returned and the passed value is discarded.
			if ( dictionary.ContainsKey( key ) )
				return dictionary[key];
			dictionary.Add( key, value );
			return value;
		}

		public static TU Get<T, TU>( this IDictionary<T,TU> dict, T key ) {
			return !dict.TryGetValue( key, out TU val ) ? default(TU) : val;
		}

		public static TU GetOrDefault<T, TU>( this IDictionary<T, TU> dict, T key, TU value ) {
			return dict.TryGetValue( key, out TU val ) ? val : value;
		}
	}
}
