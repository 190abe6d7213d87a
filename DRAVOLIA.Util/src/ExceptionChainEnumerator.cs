/*
 * Yields an exception, then each inner exception in turn until none remain.
 */
using System;

namespace DRAVOLIA.Util {
	public class ExceptionChainEnumerator : DelegateEnumerator<Exception> {
		public ExceptionChainEnumerator( Exception topException ) : base( topException, ex => ex.InnerException) { }
	}
}
