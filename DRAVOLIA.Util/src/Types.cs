/*
 * Lazy chain walks: FindParentWithTypeInTree returns the first node of type TSearched, checking
 * starting itself first, or null; GetTypeChain yields a type and each of its base types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DRAVOLIA.Util {
	public class TreeUtils {
		public static TSearched FindParentWithTypeInTree<TSearched, TTree>(TTree starting, Func<TTree, TTree> retrieveParent) where TSearched : class, TTree where TTree : class {
			return new DelegateEnumerator<TTree>(starting, retrieveParent)
				.OfType<TSearched>().FirstOrDefault();
		}
	}

	public static class TypeUtils {
		public static IEnumerable<Type> GetTypeChain( this Type type ) => new DelegateEnumerator<Type>( type, t => t.BaseType );
	}
}
