/*
 * Depth-first walk that calls the action with each value and its ancestors, root first: A with
 * child B with child C gives (A, []), (B, [A]), (C, [A, B]).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace DRAVOLIA.Util {
	public class StackTreeVisitor<T> {
		private readonly Stack<T> stack = new Stack<T>();

		public void Visit(ITree<T> tree, Action<T, IEnumerable<T>> visitorAction) {
			stack.Clear();
			VisitInternal(tree, visitorAction);
		}

		protected void VisitInternal(ITree<T> tree, Action<T, IEnumerable<T>> visitorAction) {
			// Reverse is deferred, so enumerate the ancestors before the action returns.
			visitorAction(tree.Value, stack.Reverse());
			stack.Push(tree.Value);
			foreach(var c in tree.Children) {
				VisitInternal(c, visitorAction);
			}
			stack.Pop();
		}
	}
}
