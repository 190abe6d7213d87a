/*
 * Tree node that holds a value and a linked list of child subtrees.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAVOLIA.Util {
	public class Tree<T> : ITree<T> {
		private readonly LinkedList<ITree<T>> children = new LinkedList<ITree<T>>();
		public T Value { get; set; }

		public Tree() {}
		public Tree(T value) {
			this.Value = value;
		}

		public ITree<T> AddChild(T node ) {
			var newTree = new Tree<T>( node );
			// Children are prepended, so enumeration lists the newest child first.
			children.AddFirst( newTree );
			return newTree;
		}

		public ICollection<ITree<T>> Children => children;

		public void RemoveChild(T node) {
			// Only the first child whose value equals node is removed.
			var child = children.FirstOrDefault(c => Equals(node, c.Value));
			if( child != null )
				children.Remove(child);
		}
	}
}
