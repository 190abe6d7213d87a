/*
 * Tree extensions that search only direct children by value or predicate, add a child when none
 * matches, and visit every node depth-first, parent before children.
 */
using System;
using System.Linq;

namespace DRAVOLIA.Util {
	public static class TreeExtensions {
		public static ITree<T> AddIfMissing<T>( this ITree<T> tree, T value ) {
			var node = tree.FindChild( value );
			// Returns the matching child when one is found, else the newly added one.
			return node ?? tree.AddChild( value );
		}

		public static void Visit<T>(this ITree<T> tree, Action<T> visitor) {
			visitor(tree.Value);
			foreach ( var child in tree.Children ) {
				Visit(child, visitor);
			}
		}

		public static ITree<T> FindChild<T>( this ITree<T> tree, T value ) {
			return tree.Children.FirstOrDefault( child => Equals( child.Value, value ) );
		}

		public static ITree<T> FindChild<T>( this ITree<T> tree, Func<T, bool> predicate ) {
			return tree.Children.FirstOrDefault( child => predicate( child.Value ) );
		}
	}
}
