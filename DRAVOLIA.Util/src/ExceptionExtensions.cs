/*
 * Joins the ToString text of an exception and of each inner exception, outermost first, with the
 * separator.
 */
using System;

namespace DRAVOLIA.Util {
	public static class ExceptionExtensions {
		public static string MessageChain(this Exception exception, string separator = ": ") {
			return new ExceptionChainEnumerator(exception).ToDelimitedString(separator, "");
		}
	}
}
