using System;

namespace DRAVOLIA.Util {
	public static class StringUtils {
		/// <summary>
		/// Throws if toCheck is null; an empty toCheck always matches.
		/// </summary>
		public static bool Contains( this string source, string toCheck, StringComparison comp ) {
			return source.IndexOf( toCheck, comp ) >= 0;
		}

		/// <summary>
		/// A null source gives an empty array; empty parts are kept. Example: "a, ,b" gives "a",
		/// "", "b".
		/// </summary>
		public static string[] SplitAndTrim(this string source, char separator = ',') {
			if( source == null )
				return new string[0];

			var strings = source.Split( separator );
			for ( int i = 0; i < strings.Length; i++ ) 
				strings[i] = strings[i].Trim();
			return strings;
		}
		/// <summary>
		/// Return string if it is not an empty string, that is ""
		/// </summary>
		/// <example>var fileName = path.ToNullIfEmpty() ?? "c:\\tmp\\filename.txt;</example>
		public static string ToNullIfEmpty( this string str ) {
			// Only "" becomes null; whitespace strings are returned unchanged.
			return string.Empty == str ? null : str;
		}
	}
}
