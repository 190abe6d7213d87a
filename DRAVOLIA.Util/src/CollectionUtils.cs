/*
 * Sequence and collection helpers: joining items as text, debug printing, null-tolerant checks and
 * iteration, conditional in-place removal, and null-to-empty wrapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace DRAVOLIA.Util {
	public static class CollectionUtils {
		public static string ToDelimitedString(this IEnumerable enumeration, string delimiter = ", ", string quote = "" ) {
			var sb = new StringBuilder();
			// The delimiter is swapped in after the first item, so [1, 2] with quote "'" gives
			// "'1', '2'" and an empty sequence gives "".
			string curDelimiter = "";
			foreach(var i in enumeration) {
				sb.Append(curDelimiter);
				curDelimiter = delimiter;
				sb.Append(quote);
				sb.Append(i);
				sb.Append(quote);
			}
			return sb.ToString();
		}

		/// <summary>
		/// The compiler drops calls to this method unless the calling code defines DEBUG.
		/// </summary>
		[Conditional( "DEBUG" )]
		public static void PrintCollection(this IEnumerable enumeration) {
			Console.WriteLine(enumeration.ToDelimitedString());
		}

		public static bool IsEmpty(this ICollection col) {
			return col == null || col.Count == 0;
		}

		public static void ForEach<T>(this IEnumerable<T> col, Action<T> action ) {
			if ( col == null )
				return;
			foreach ( var i in col )
				action( i );
		}
		public static void ForEach<T>(this IEnumerable col, Action<T> action ) {
			if ( col == null )
				return;
			foreach ( var obj in col ) {
				// An item of another type throws InvalidCastException in the middle of the loop.
				T item = (T) obj;
				action( item );
			}
		}

		public static void RemoveAll<T>(this Collection<T> collection, Func<T, bool> condition) {
			// Walking backwards keeps the indices of unvisited items valid after RemoveAt.
			for ( int i = collection.Count - 1; i >= 0; i-- ) {
				if( condition(collection[i]) ) {
					collection.RemoveAt(i);
				}
			}
		}

		public static IEnumerable<T> SingleEnumerable<T>(this T item) {
			yield return item;
		}

		public static IEnumerable<T> NotNull<T>( this ICollection<T> collection ) {
			return collection ?? Enumerable.Empty<T>();
		}
		public static ICollection NotNull(this ICollection collection) {
			return collection ?? new object[0];
		}
	}
}
