/*
 * Contract for a tree node that holds a value and its child subtrees.
 */
using System.Collections.Generic;

namespace DRAVOLIA.Util {
	public interface ITree<T> {
		ITree<T> AddChild( T node );
		ICollection<ITree<T>> Children { get; }
		void RemoveChild( T node );
		T Value { get; }
	}
}
